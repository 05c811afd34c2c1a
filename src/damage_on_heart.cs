using UnityEngine;

/// <summary>
/// Base of the bullets that hurt the heart. The damage comes from the Attack_grouper that holds the
/// bullet, which EnemyStats fills just before it enables the group.
/// </summary>
public class damage_on_heart : MonoBehaviour
{
    public int damage;

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Nothing here may come from Awake: AimFollow_heart skips the base Awake.
    /// </summary>
    protected virtual void OnEnable()
    {
        Attack_grouper group = GetComponentInParent<Attack_grouper>();
        if (group != null)
            damage = group.base_damage_in_group;
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        // The damageANIM check stops a second hit while the heart is still flashing.
        if (collision.CompareTag("heart") && !BattleSystem.instance.heart.damageANIM)
        {
            BattleSystem.instance.heart.DamageAnimation();
            InventoryController.instance.GetDamage(damage);
            BattleSystem.instance.UpdateAttacked();
        }
    }
}
