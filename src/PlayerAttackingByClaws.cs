/*
 * A timed claw-attack minigame. On enable it queues three random eye signals, each 0 or 1. A
 * coroutine flashes them TimeToEnd seconds apart, then starts the timer animation and enables
 * input. Each Accept or SkipDialogue press is checked against the next signal: a match adds 1.15
 * to attackMod, while a miss subtracts 0.15 and stops input. TimeOut stops input, deals claw
 * damage reduced by armour to the enemy BattleSystem marked as attacked, and schedules the enemy
 * turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;



public class PlayerAttackingByClaws : MonoBehaviour
{

    public int[] Eyes_Queue = new int[3];

    public Animator Green_Eye;
    public Animator Red_Eye;
    public Animator Both_Eyes;
    [SerializeField]
    readonly GameObject ThisGameObject;
    public float speed_of_change;
    bool Attacked;
    bool PressAttacked;
    bool PlayerTurnToPress;
    int currentTurn;
    float attackMod;

    public int AttackedID;

    public Animator TimeAnimator;
    [Range(0, 1)]
    public float TimeSpeed;
    [Range(0, 3)]
    public float TimeToEnd;
    private SXSNewControls inputActions;

    private void Awake()
    {
        inputActions = new();
        // Accept stands for signal 0 and SkipDialogue for signal 1.
        inputActions.MainActionMap.Accept.performed += ctx => PawPressed(0);
        inputActions.MainActionMap.SkipDialogue.performed += ctx => PawPressed(1);
    }

    void OnEnable()
    {
        attackMod = 0;
        AttackedID = BattleSystem.instance.attacked_enemy;
        // Each signal is 0 or 1, because the integer Random.Range excludes 2.
        Eyes_Queue[0] = Random.Range(0, 2);
        Eyes_Queue[1] = Random.Range(0, 2);
        Eyes_Queue[2] = Random.Range(0, 2);
        currentTurn = 0;
        Attacked = false;
        PressAttacked = false;

        TimeAnimator.SetFloat("anima_speed", TimeSpeed);
        TimeAnimator.SetBool("on", false);

		StartCoroutine("Eyes_Animator");
    }
    IEnumerator Eyes_Animator()
    {
        // There is a 1.1 second pause before the first flash.
        yield return new WaitForSeconds(1.1f);

        for (int i = 0; i < 3; i++)
		{
            Debug.Log(Eyes_Queue[i]);
            if (Eyes_Queue[i] == 0)
			{
                Green_Eye.Play("green_eye_flash", 0, 0f);
            }
			else
            {
                Red_Eye.Play("green_eye_flash", 0, 0f);
            }
            
			yield return new WaitForSeconds(TimeToEnd);
        }
        PlayerTurnToPress = true;
        TimeAnimator.SetBool("on", true);
        // Input is turned on only after the whole sequence, so presses during the flashes are
        // never read.
        inputActions.MainActionMap.Enable();
    }
	public void PawPressed(int numb)
	{
        if (PlayerTurnToPress == false)
            return;
        Debug.Log("Paw pressed " + Eyes_Queue[currentTurn]);
        AudioManager.instance.PlaySFX("udar");
        // The post-increment compares against the current signal, then advances currentTurn for
        // the next press.
        if (numb == Eyes_Queue[currentTurn++])
		{
            // For example, three hits give 3.45, and two hits followed by a miss give 2.15 and
            // stop input.
            attackMod += 1.15f;
            Debug.Log("Hitted by paw");
		}
		else
		{
            attackMod -= 15 / 100f;
            PlayerTurnToPress = false; 
            Debug.Log("Missed by paw");
        }
        // After three presses with a non-negative modifier, input stops. A miss stops it earlier,
        // so there is never a fourth press.
        if (currentTurn == 3 && attackMod >= 0)
        {
            PlayerTurnToPress = false;
        }


    }
    public void TimeOut()
    {
        PlayerTurnToPress = false;
        ATTACK();
        Debug.Log("oops, that was not a medicine");
    }

    private void OnDisable()
    {
        inputActions.MainActionMap.Disable();
        PressAttacked = false;
    }
    void ATTACK()
	{
		HeroStats hero = BattleSystem.instance.SashleyUnits[0];

        // The cast truncates toward zero: a claw attack of 10 times 3.45 gives 34.
        int DamageCalc = (int)(hero.heroSclawattack * attackMod);

        EnemyStats Enemy = BattleSystem.instance.enemiesUnits[AttackedID];
        // When armour is below piercing the factor goes negative and damage rises. For example,
        // armour 0 with piercing 1 turns 34 into 38.
        float PosibbleArmor = Enemy.enemySarmor - BattleSystem.instance.SashleyUnits[0].heroSclawpiercing;
        // Reduction is a/(1+a) with a = 0.11 × (armor − piercing). The result is clamped to
        // 0..2×damage; for example armor 10 and piercing 1 give a = 0.99, and 34 damage gives 17.
        int NewDamageCalc = System.Convert.ToInt32(Mathf.Clamp(DamageCalc - DamageCalc * (PosibbleArmor * (11 / 100f) / (1 + PosibbleArmor * (11 / 100f))), 0, DamageCalc * 2));
        Enemy.enemyShealth -= NewDamageCalc;
        BattleSystem.instance.GetDamageAnimation(AttackedID);
        // The enemy turn is started by name on BattleSystem 2.5 seconds later.
        BattleSystem.instance.Invoke("EnemyTurn", 2.5f);
    }
    void MISS()
    {
        Debug.Log("Miss");
        Invoke("Kostyl", 2f);
        BattleSystem.instance.Invoke("EnemyTurn", 2f);
    }
	void Kostyl()
	{
        ThisGameObject.SetActive(false);
    }
}
