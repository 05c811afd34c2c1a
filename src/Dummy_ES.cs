/*
 * A scripted training-dummy enemy driven by BattleSystem's new-round event. Each round it advances
 * AttackStage only if the first hero ended the previous round at full health, and queues one
 * dialogue as the stage reaches 1, 2 and 5. It keeps its own health one below max until stage 5
 * and restores the hero to full. LoadMainAttack indexes MainAttacks by AttackStage, so that list
 * needs six entries, for stages 0 to 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dummy_ES : EnemyStats
{
    private void Start()
    {
        BattleSystem.OnNewRound += NewRoundForMOB;
        // The hero starts at full health so that the first round's equality check can pass.
        BattleSystem.instance.SashleyUnits[0].heroSperhealth = BattleSystem.instance.SashleyUnits[0].heroSmaxhealth;
    }
    private void OnDestroy()
    {
        BattleSystem.OnNewRound -= NewRoundForMOB;
    }
    private void NewRoundForMOB()
    {
        if (enemyShealth <= 0)
        {
            // The method unsubscribes but still runs the rest of its body this time.
            BattleSystem.OnNewRound -= NewRoundForMOB;
        }
        // The hero is at full health only if no damage was taken since the reset at the end of the
        // last call. The stage stops at 5.
        if (BattleSystem.instance.SashleyUnits[0].heroSperhealth == BattleSystem.instance.SashleyUnits[0].heroSmaxhealth && AttackStage < 5)
        {
            AttackStage++;
        }
        // DialogueStage makes each line queue once and in order. For example, the stage 2 line
        // needs the stage 1 line to have been queued already.
        if(AttackStage == 1 && DialogueStage == 0)
        {
            BattleSystem.instance.NextDialogue = DIA_first_round;
            DialogueStage++;
        }
        else if (AttackStage == 2 && DialogueStage == 1)
        {
            BattleSystem.instance.NextDialogue = DIA_attack_dummy;
            DialogueStage++;
        }
        else if (AttackStage == 5 && DialogueStage == 2)
        {
            BattleSystem.instance.NextDialogue = DIA_last_attack;
            DialogueStage++;
        }
        if (AttackStage < 5)
        {
            // For example, a max of 10 sets health to 9, so the dummy can't be killed before stage
            // 5.
            enemyShealth = enemySmaxhealth - 1;
        }
        // Restoring here means the next round's check measures only that round's damage.
        BattleSystem.instance.SashleyUnits[0].heroSperhealth = BattleSystem.instance.SashleyUnits[0].heroSmaxhealth;
    }
    private void Reset()
	{
		enemySname_key = "ENEMIES_Dummy_01_name";
		enemySfullname_key = "ENEMIES_Dummy_01_fullname";
    }
	public int AttackStage = 0;
    public bool Repeat = true;
    public GameObject AfterAttackDialogue;
    public GameObject AfterActDialogue;
    public int DialogueStage;


    public GameObject DIA_first_round;
    public GameObject DIA_attack_dummy;
    public GameObject DIA_last_attack;

    public override void LoadMainAttack()
    {
        MainAttacks[AttackStage].GetComponent<Attack_grouper>().base_damage_in_group = enemySattack;
        MainAttacks[AttackStage].SetActive(true);
    }


    public override void Act(int method)
	{
		// Every ACT choice, whatever the method, queues the same dialogue.
		BattleSystem.instance.NextDialogue = AfterActDialogue;
    }
}
