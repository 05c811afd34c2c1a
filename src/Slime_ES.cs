/*
 * A slime whose ACT 0 trades health for attack and then disables that option, and whose ACT 1
 * heals the player by 4.
 */
using UnityEngine;
using UnityEngine.UI;
public class Slime_ES : EnemyStats
{
	public override void Act(int method)
	{
		Debug.Log("ACTING" + method);
		switch (method)
		{
			case 0:
				// Both results truncate: 20 health becomes 11, and 5 attack becomes 7.
				enemyShealth = (int)(enemyShealth * 0.55);
				enemySattack = (int)(enemySattack * 1.45);
				ACT_active[0]= false;
			break;


			case 1:
				InventoryController.instance.GetHealing(4);
			break;
		}
	}
}
