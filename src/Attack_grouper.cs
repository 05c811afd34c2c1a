/*
 * Ends an enemy attack group either when InventoryController raises OnDeath or, if
 * time_is_scripted, after time seconds; ending hides the group, calls BattleSystem.CloseThem and
 * marks the battle safe.
 */
using UnityEngine;

public class Attack_grouper : MonoBehaviour
{
	public int base_damage_in_group;

	public int time;

	public bool time_is_scripted;

	public float support_time_factor;

	/// <summary>
	/// Casts after multiplying, so the fraction is dropped: time 10 with factor 0.45 gives 4.5,
	/// returned as 4.
	/// </summary>
	public int GetTimeForSupport()
	{
		return (int)(this.time * this.support_time_factor);
	}

	private void OnEnable()
	{
		InventoryController.OnDeath += this.EnemyAttackEnds;
		if (this.time_is_scripted)
		{
			base.StartCoroutine(this.AttacksTime());
		}
	}

	public System.Collections.IEnumerator AttacksTime()
	{
		// Because time is an int, the wait is always a whole number of seconds.
		yield return new WaitForSeconds(this.time);
		this.EnemyAttackEnds();
		yield break;
	}

	private void OnDestroy()
	{
		InventoryController.OnDeath -= this.EnemyAttackEnds;
		base.StopCoroutine(this.AttacksTime());
	}

	private void OnDisable()
	{
		// A group turned off by anything else drops its handler too, so the next OnEnable adds it once.
		InventoryController.OnDeath -= this.EnemyAttackEnds;
		base.gameObject.SetActive(false);
	}

	public void EnemyAttackEnds()
	{
		base.gameObject.SetActive(false);
		BattleSystem.instance.CloseThem();
		base.gameObject.SetActive(false);
		Debug.Log(base.gameObject.name);
		BattleSystem.instance.SetSafe(true);
		base.StopCoroutine(this.AttacksTime());
		InventoryController.OnDeath -= this.EnemyAttackEnds;
	}
}
