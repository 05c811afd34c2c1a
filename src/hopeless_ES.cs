/*
 * An enemy whose ACT options raise hope only in a set order: option 0 at hope 0, option 2 at hope
 * 1, option 1 at hope 2. Each correct step swaps in the true reaction text, heals the player by 1
 * and lowers attack by 2. At hope 3 the name keys change and attack halves, after which option 3
 * spares the enemy. Separately, at each new round, any health below or above max switches it to
 * the custom animation and GenocideAttacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class hopeless_ES : EnemyStats
{
	public List<string> ACT_true_dialogueReactions = new();
	public int hope;
	private void Start()
	{
		BattleSystem.OnNewRound += NewRoundForMOB;
	}

    private void OnDisable()
    {
        
    }
    private void OnDestroy()
    {
        BattleSystem.OnNewRound -= NewRoundForMOB;
    }


	private void NewRoundForMOB()
	{
        // Nothing switches MainAttacks back, so the change lasts once made.
        if (enemyShealth != enemySmaxhealth)
        {
            enemySanimator.SetInteger("custom_animation", 1);
            MainAttacks = GenocideAttacks;
            if (enemyShealth <= 0)
            {
                BattleSystem.OnNewRound -= NewRoundForMOB;
            }
        }
        
	}
	private void Reset()
	{
		enemySname_key = "ENEMIES_Hopeless_name";
		enemySfullname_key = "ENEMIES_Hopeless_fullname";
	}
	void TryFindHope()
	{
		if (hope == 3)
		{
            enemySname_key = "ENEMIES_Hopeful_name";
            enemySfullname_key = "ENEMIES_Hopeful_fullname";
			// For example, a starting attack of 10 goes to 8, then 6, then 4, and is halved to 2.
			enemySattack /= 2;
        }
    }
	public override void Act(int method)
	{
		Debug.Log("ACTING" + method);
		switch (method)
		{
			// At any hope above 0, option 0 does nothing.
			case 0:	if(hope == 0)
					{
						ACT_dialogueReactions[0] = ACT_true_dialogueReactions[0];
                        hope++;
                        InventoryController.instance.GetHealing(1);
                        enemySattack -= 2;
                        enemySanimator.SetTrigger("custom_animation_trigger");
                        break;
                    }
					
					break;

			case 1:	if(hope == 2)
					{
						ACT_dialogueReactions[1] = ACT_true_dialogueReactions[1];
						hope++;
                        InventoryController.instance.GetHealing(1);
                        enemySattack -= 2;
                        TryFindHope();
                    }
					else if(hope < 2)
					{
						InventoryController.instance.GetDamage(2);
                    }
					break;

			case 2:	if(hope == 1)
					{
						ACT_dialogueReactions[2] = ACT_true_dialogueReactions[2];
                        hope++;
                        InventoryController.instance.GetHealing(1);
                        enemySattack -= 2;
                    }
					else if(hope == 0)
					{
                        InventoryController.instance.GetDamage(2);
                    }
					break;

			case 3:	if(hope == 3)
					{
						ACT_dialogueReactions[3] = ACT_true_dialogueReactions[3];
						InventoryController.instance.GetHealing(2);
						// Hope stays at 3 after this, so choosing option 3 again heals again.
						isAlive = false;
						enemySanimator.SetTrigger("spared");
                    }
					else if (hope < 3)
					{
						InventoryController.instance.GetDamage(2);
                    }
					break;
		}
	}
}
