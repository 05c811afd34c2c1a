/*
 * Runs a turn-based battle screen: BattleBeggin fills enemy and party panels from a band, menu
 * choices set MethodID, and DoWithEnemyAt or DoWithTeamAt act on the clicked slot. EnemyTurn hands
 * control to enemy attacks. Other scripts reach it through the static instance set in Awake.
 * isSafe gates menu choices and cancel, true while the player may pick actions and false during
 * dialogue and attacks. ConfirmInBattle moves from ACT dialogue to the enemy turn and from the win
 * line to leaving.
 */
using DialogueSystem;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BattleSystem : MonoBehaviour
{
    [Header("UI parts")]
    public GameObject NextDialogue;
    public bool UniqueDialogue;

    [Header("Sashley Party")]
    public HeartInBattleScript heart;

    //Box and Animator part

    public GameObject[] EnemyInfoBoxe = new GameObject[3];
    /// <summary>
    /// Filled in Start from EnemyImages, so every enemy image needs an Animator; slot i always
    /// matches enemiesUnits[i].
    /// </summary>
    public Animator[] EnemyAnimators = new Animator[3];
    public Button[] EnemyInfoButtons = new Button[3];
    public Image[] EnemyImages = new Image[3];
    public GameObject[] SashleyInfoBoxe = new GameObject[3];
    public GameObject SashleyPlayer;
    public List<HeroStats> SashleyUnits = new(); // -> Тут информация о каждом из боевых персонажей Sashley

    [Header("Sashley Info Boxe")]
    public List<Text> STnames = new(); // Поле с именем
    public List<Text> SThealthstatus = new(); //Поле с кол- вом
    public List<Image> SThealtbar = new(); //Поле с полосой сил
    public Text attacked_health;

    [Header("Enemy Band")]
    public List<EnemyStats> enemiesUnits = new(); // -> Тут информация о каждом из боевых персонажей
    public int RewardKrons;

    [Header("Enemy Stats")]
    //Эти значения составные для скрипта, их менявть через консоль в инспекторе нельзя
    public List<string> ENfullname = new();
    public List<string> ENdesc = new();
    public List<Item> RewardTtems = new(); // -> Информация итеммах
    [Header("Enemy Info Boxe")]
    public List<Text> ENnames = new(); // Поле с именем
    public List<Text> ENhealthstatus = new(); //Поле с кол- вом
    /// <summary>
    /// Indexed in parallel with enemiesUnits, so it needs at least as many entries as there are
    /// enemies.
    /// </summary>
    public Image[] ENhealtbar;

    [Header("Other")]
    private int SelectedEnemyID;
    public GameObject firstBattleButton;

    [Space(15)]
    [Header("Windows")]
    public GameObject Info_window;
    public GameObject Player_attack_types_window;
    public GameObject Player_attacking;
    public GameObject Player_jaws_attacking;
    public GameObject Player_claws_attacking;
    public GameObject Player_gun_attacking;
    public Button[] Player_types_attacking_buttons;
    public GameObject[] Player_types_attacking;
    public Text[] Player_types_attacking_texts;
    public GameObject Player_attacking_window;
    public GameObject Player_jaws_attacking_window;
    public GameObject Player_claws_attacking_window;
    public GameObject Player_gun_attacking_window;
    public Text player_gun_name_attacking;
    public GameObject ACT_window;
    public GameObject Enemy_attacking;
    public GameObject Inventory_in_battle;
    public GameObject AttacksListWindow;
    [Header("ACTing")]
    public Text[] ACTtexts = new Text[6];
    public Button[] ACTbuttons = new Button[6];
    [Header("\nDialogue in Battle")]
    public DialogueLine DeltaDialogue1init;
    public DialogueLine DeltaDialogue2end;
    public DialogueLine WinDialogueLine;
    public DialogueLine DiaWinINFO;
    public int AttackType;
    public int attacked_enemy;
    public PlayerAttacking_Script playerAttacking_Script;
    public PlayerAttackingByJaws PlayerAttackingByJaws_Script;
    /// <summary>
    /// Chosen menu action: 1 info, 2 attack, 3 ACT; 0 or any other value makes DoWithEnemyAt do
    /// nothing.
    /// </summary>
    public int MethodID;
    public bool BossBattle;

    /// <summary>
    /// Cleared by attacks, ACT and dialogue, and read by SetMethodID and TryCancel to refuse menu
    /// input while false.
    /// </summary>
    public bool isSafe = true;
    /// <summary>
    /// Set by ACT so that Accept on the end line starts the enemy turn; cleared once it does.
    /// </summary>
    private bool AttackAfterDialogue;

    [Header("Dialogue")]
    public GameObject dialogueWindow;

    SXSNewControls inputActions;

    /// <summary>
    /// Set by BattleEnd and checked together with WinDialogueLine.finished, so Accept only leaves
    /// after the win text has finished.
    /// </summary>
    private bool PlayerHasWon;

    public void ChangeAttacked_enemy(int a)
    {
        attacked_enemy = a;
    }
    internal void GetDamageAnimation(int attackedID)
    {
        // attackedID is the enemy's position in enemiesUnits, which is also its on-screen slot.
        EnemyAnimators[attackedID].SetTrigger("damaged");
    }

    /// <summary>
    /// BattleBegin is invoked without a null check, so a subscriber must be attached before a
    /// battle starts; OnNewRound may have none.
    /// </summary>
    public static event BattleChangeHanler OnNewRound;
    public delegate void BattleChangeHanler();
    public static event BattleChangeHanler BattleBegin;
    public static BattleSystem instance;
    private void Awake()
    {
        Debug.Log(isSafe);
        instance = this;
        // Callbacks are bound once here, but the map only takes input after BattleBeggin enables
        // it, so Accept and Cancel do nothing outside battle.
        inputActions = new SXSNewControls();
        inputActions.MainActionMap.Accept.performed += ctx => { ConfirmInBattle(); };
        inputActions.MainActionMap.Cancel.performed += ctx => { TryCancel(); };
    }


    void OnDisable()
    {
        // Stops ConfirmInBattle and TryCancel firing while this object is inactive; BattleBeggin
        // enables the map again.
        inputActions.MainActionMap.Disable();
    }



    void Start()
    {
        // Expects six ACTtexts, each carrying a Button; ACTbuttons is rebuilt from them, replacing
        // any inspector values.
        for (int i = 0; i < 6; i++)
        {
            ACTbuttons[i] = ACTtexts[i].GetComponent<Button>();
        }
        // Likewise the three enemy animators come from the EnemyImages objects.
        for (int i = 0; i < 3; i++)
        {
            EnemyAnimators[i] = EnemyImages[i].GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Rewrites each enemy's displayed name, description, full name and ACT lines from their
    /// localization keys, for use after a language change. ACT_lines_keys needs at least as many
    /// entries as ACT_lines. It reads enemiesUnits[0] first, so it expects a battle with at least
    /// one enemy.
    /// </summary>
    public void TranslateUnits() //Эта функция смены языка для вражеских групп
    {
        Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAADASFASD" + Localization_Manager.GetTranslate(enemiesUnits[0].enemySname_key));
        for (int i = 0; i < enemiesUnits.Count; i++)
        {
            enemiesUnits[i].enemySname = Localization_Manager.GetTranslate(enemiesUnits[i].enemySname_key);
            enemiesUnits[i].enemySdesc = Localization_Manager.GetTranslate(enemiesUnits[i].enemySdesc_key);
            enemiesUnits[i].enemySfullname = Localization_Manager.GetTranslate(enemiesUnits[i].enemySfullname_key);
            for (int u = 0; u < enemiesUnits[i].ACT_lines.Count; u++)
            {
                enemiesUnits[i].ACT_lines[u] = Localization_Manager.GetTranslate(enemiesUnits[i].ACT_lines_keys[u]);
            }
        }
    }

    /// <summary>
    /// Starts a battle: enables input, raises BattleBegin, marks the player busy, copies the band
    /// into enemiesUnits while localizing its texts, then fills both panels and shows the opening
    /// line. The slot loops index fixed three-entry arrays and the party info boxes, so it expects
    /// at most three enemies and no more party members than boxes.
    /// </summary>
    public void BattleBeggin(List<EnemyStats> band, int rewardKrons) //Сравниваем со значениями 
    {
        inputActions.MainActionMap.Enable();
        BattleBegin();
        InteractionController.instance.InBattle = InteractionController.instance.PIsBusy = true;

        foreach (var enemy in band)
        {
            // Appends rather than replaces; LeaveBatle clears the list so each battle starts from
            // empty.
            enemiesUnits.Add(enemy);
            Debug.Log("AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAADASFASD-" + Localization_Manager.GetTranslate(enemy.enemySname_key));
            enemy.enemySname = Localization_Manager.GetTranslate(enemy.enemySname_key);
            enemy.enemySdesc = Localization_Manager.GetTranslate(enemy.enemySdesc_key);
            enemy.enemySfullname = Localization_Manager.GetTranslate(enemy.enemySfullname_key);
            for (int u = 0; u < enemy.ACT_lines.Count; u++)
            {
                enemy.ACT_lines[u] = Localization_Manager.GetTranslate(enemy.ACT_lines_keys[u]);
            }
        }
        // The menu starts unlocked for each new battle.
        isSafe = true;


        RewardKrons = rewardKrons;

        // Slot i on screen shows enemiesUnits[i]; the bar fill is health over max health, e.g. 15
        // of 20 gives 0.75.
        for (int i = 0; i < enemiesUnits.Count; i++) //Список врагов
        {
            ENfullname.Add(enemiesUnits[i].enemySfullname);
            ENdesc.Add(enemiesUnits[i].enemySdesc);
            EnemyImages[i].sprite = enemiesUnits[i].enemySsprite;
            EnemyImages[i].gameObject.SetActive(true);
            EnemyAnimators[i].runtimeAnimatorController = enemiesUnits[i].enemySbattleanimator;
            enemiesUnits[i].enemySanimator = EnemyAnimators[i];
            EnemyInfoBoxe[i].gameObject.SetActive(true);
            ENnames[i].text = enemiesUnits[i].enemySname; //ТУТ Надпись имени типка
            ENhealthstatus[i].text = enemiesUnits[i].enemyShealth.ToString() + "/" + enemiesUnits[i].enemySmaxhealth.ToString(); //ТУТ Надпись здоровья типка
            ENnames[i].color = enemiesUnits[i].enemySnamecolor;
            ENhealtbar[i].color = enemiesUnits[i].enemyShealthcolor;
            // Both values become float first; integer division would turn 15/20 into 0.
            ENhealtbar[i].fillAmount = System.Convert.ToSingle(enemiesUnits[i].enemyShealth) / System.Convert.ToSingle(enemiesUnits[i].enemySmaxhealth);
        }
        // Builds the opening line by count: one name with the singular text, two joined by the
        // translated "and", three as "A, B and C". Any other count leaves the previous text in
        // place.
        switch (enemiesUnits.Count)
        {
            case 1: { DeltaDialogue2end.input = enemiesUnits[0].enemySname + Localization_Manager.GetTranslate("BATTLETEXT_is_blocking"); break; }
            case 2: { DeltaDialogue2end.input = enemiesUnits[0].enemySname + Localization_Manager.GetTranslate("INTTEXT_and") + enemiesUnits[1].enemySname + Localization_Manager.GetTranslate("BATTLETEXT_are_blocking"); break; }
            case 3: { DeltaDialogue2end.input = enemiesUnits[0].enemySname + ", " + enemiesUnits[1].enemySname + Localization_Manager.GetTranslate("INTTEXT_and") + enemiesUnits[2].enemySname + Localization_Manager.GetTranslate("BATTLETEXT_are_blocking"); break; }
        }

        // Party panels mirror the enemy loop, one box per SashleyUnits entry.
        for (int i = 0; i < SashleyUnits.Count; i++)
        {
            SashleyInfoBoxe[i].SetActive(true);
            STnames[i].text = SashleyUnits[i].heroSname; //ТУТ Надпись имени типка
            SThealthstatus[i].text = SashleyUnits[i].heroSperhealth.ToString() + "/" + SashleyUnits[i].heroSmaxhealth.ToString(); //ТУТ Надпись здоровья типка
            SThealtbar[i].color = SashleyUnits[i].heroShealthcolor;
            STnames[i].color = SashleyUnits[i].heroSnamecolor;
            SThealtbar[i].fillAmount = System.Convert.ToSingle(SashleyUnits[i].heroSperhealth) / System.Convert.ToSingle(SashleyUnits[i].heroSmaxhealth);
        }
        ShowDeltaDialogue2end();
    }

    /// <summary>
    /// Marks each enemy at zero or less health, or already flagged dead, as dead, fires its killed
    /// trigger and disables its info button, counting them. Returns true only when all are down,
    /// after closing windows and calling BattleEnd. An empty enemy list gives 0 equal to 0, so it
    /// also reports an end. Already-dead enemies are counted and triggered again on every call.
    /// </summary>
    public bool HasItToEndBattle()
    {
        Debug.Log("CheckHavePlayerToWin?");
        byte count = 0; //Третий этап проверки 
        for (int i = 0; i < enemiesUnits.Count; i++)
        {
            if (enemiesUnits[i].enemyShealth <= 0 || !enemiesUnits[i].isAlive)
            {
                enemiesUnits[i].isAlive = false;
                EnemyAnimators[i].SetTrigger("killed");
                EnemyInfoButtons[i].interactable = false;
                count++;
            }
        }
        if (count == enemiesUnits.Count)
        {
            LocalClose();
            BattleEnd();

        }
        return (count == enemiesUnits.Count);
    }

    /// <summary>
    /// Shows the win line with the reward, e.g. a reward of 50 appends "50K" to the translated win
    /// text, hides the opening line, pays the money and sets PlayerHasWon so ConfirmInBattle can
    /// leave once the line finishes.
    /// </summary>
    public void BattleEnd()
    {
        WinDialogueLine.input = Localization_Manager.GetTranslate("BATTLETEXT_win_text_01") + RewardKrons.ToString() + "K";
        DeltaDialogue2end.gameObject.SetActive(false);
        WinDialogueLine.transform.parent.gameObject.SetActive(true);
        WinDialogueLine.gameObject.SetActive(true);
        InventoryController.instance.AddMoney(RewardKrons);
        PlayerHasWon = true;
    }

    /// <summary>
    /// Resets for the next battle: clears the enemy lists, re-enables all three info buttons and
    /// hides slots 1 and 2, leaving slot 0 visible, then hands control back through
    /// InteractionController.BattleEnd.
    /// </summary>
    public void LeaveBatle()
    {
        PlayerHasWon = false;
        Debug.Log("LeaveBatle");
        WinDialogueLine.gameObject.SetActive(false);
        enemiesUnits.Clear();
        ENfullname.Clear();
        ENdesc.Clear();
        EnemyInfoButtons[0].interactable = true;
        EnemyInfoButtons[1].interactable = true;
        EnemyInfoButtons[2].interactable = true;
        EnemyInfoBoxe[1].gameObject.SetActive(false);
        EnemyInfoBoxe[2].gameObject.SetActive(false);
        EnemyImages[1].gameObject.SetActive(false);
        EnemyImages[2].gameObject.SetActive(false);
        InteractionController.instance.BattleEnd();

    }
    /// <summary>
    /// Runs only while some enemy is still up; otherwise HasItToEndBattle has already ended the
    /// battle. Raises OnNewRound, locks the menu, closes windows and opens the attack area. The
    /// first living enemy in list order loads the main attack and every later living one a support
    /// attack; e.g. with enemy 0 dead, enemy 1 leads and enemy 2 supports.
    /// </summary>
    public void EnemyTurn() //Логика полета пуль
    {
        Debug.Log("enemy_turn");
        if (!HasItToEndBattle())
        {
            OnNewRound?.Invoke();
            isSafe = false;
            // LocalClose also hides Enemy_attacking, so it has to run before that window is
            // reopened.
            LocalClose();
            //загружаем информацию об атаке
            Enemy_attacking.SetActive(true); //отрытие окна полета пуль Game Object
            bool HasAlreadySomebodyAttacking = false;
            for (int i = 0; i < enemiesUnits.Count; i++)
            {
                if (enemiesUnits[i].isAlive && !HasAlreadySomebodyAttacking) { enemiesUnits[i].LoadMainAttack(); HasAlreadySomebodyAttacking = true; }
                else if (enemiesUnits[i].isAlive) enemiesUnits[i].LoadSupportAttack();
            }
        }
    }
    public void UpdateAttacked()
    {
        // Shows only the first party member's health; projectiles call this after each hit.
        attacked_health.text = SashleyUnits[0].heroSperhealth.ToString()+"/"+ SashleyUnits[0].heroSmaxhealth.ToString();
    }
    public void SetSafe(bool safe) { isSafe = safe; }

    public void UpdateTheirHealth()
    {
        for (int i = 0; i < enemiesUnits.Count; i++)
        {
            ENhealthstatus[i].text = enemiesUnits[i].enemyShealth.ToString() + "/" + enemiesUnits[i].enemySmaxhealth.ToString();
            ENhealtbar[i].fillAmount = System.Convert.ToSingle(enemiesUnits[i].enemyShealth) / System.Convert.ToSingle(enemiesUnits[i].enemySmaxhealth);
        }
    }


    /// <summary>
    /// Refreshes the attack-screen text and every party panel; a member at zero or less health has
    /// its box button disabled, and nothing here re-enables it.
    /// </summary>
    public void UpdateOurHealth()
    {
        UpdateAttacked();
        int count = 0; //Второй этап обновления своего хп
        for (int i = 0; i < SashleyUnits.Count; i++)
        {
            SThealthstatus[i].text = SashleyUnits[i].heroSperhealth.ToString() + "/" + SashleyUnits[i].heroSmaxhealth.ToString();
            SThealtbar[i].fillAmount = System.Convert.ToSingle(SashleyUnits[i].heroSperhealth) / System.Convert.ToSingle(SashleyUnits[i].heroSmaxhealth);
            if (SashleyUnits[i].heroSperhealth <= 0) { count++; SashleyInfoBoxe[i].GetComponent<Button>().interactable = false; }
        }
    }

    public void LoadDialogue(GameObject gameObject)
    {
        gameObject.SetActive(true);
    }

    public void OpenInfoBattleWindow()
    {
    }

    public void DialogueShow(bool show)
    {
        // Outside battle the dialogue also drives PIsBusy; during battle the flag stays as
        // BattleBeggin set it.
        if (!InteractionController.instance.InBattle) { InteractionController.instance.PIsBusy = show; }
        dialogueWindow.SetActive(show);
    }

    /// <summary>
    /// While isSafe is false the choice is dropped and MethodID becomes 0, so DoWithEnemyAt ignores
    /// clicks. Otherwise windows and the opening line close before the choice is stored.
    /// </summary>
    public void SetMethodID(int A) //Выбора функции в нижних кнопках боевого UI
    {

        if (!isSafe) { MethodID = 0; return; }
        LocalClose();
        DeltaDialogue2end.gameObject.SetActive(false);

        MethodID = A;
    }
    public void SetAttackType(int A) { AttackType = A; }
    /// <summary>
    /// Locks the menu once an attack type is committed and hides the type picker; the chosen attack
    /// window stays open.
    /// </summary>
    public void AttackEnemyWithType() //Ресет всех окошек
    {
        isSafe = false;
        Player_attack_types_window.SetActive(false);
    }
    /// <summary>
    /// Acts on enemy slot A by MethodID: info shows its stats, attack opens the type picker with
    /// only the options the first hero can use, and ACT lists that enemy's ACT lines.
    /// </summary>
    public void DoWithEnemyAt(int A) //Выбора конкретного врага окно
    {
        switch (MethodID)
        {
            case 0: { return; }
            case 1: //Информация
                {
                    LocalClose();
                    DiaWinINFO.input = enemiesUnits[A].ShowStats();
                    DiaWinINFO.transform.parent.gameObject.SetActive(true);
                    DiaWinINFO.gameObject.SetActive(true);
                    break;
                }
            case 2: //Атака 
                {
                    Info_window.SetActive(false);
                    Player_attack_types_window.SetActive(true);
                    // attackSlot starts at 0 and is pre-incremented, so attack buttons fill from
                    // index 1; index 0 is never hidden here and up to three types use indices 1 to 3.
                    int attackSlot = 0;
                    // Rows 1 to 3 are hidden and their listeners removed first, so reopening the
                    // picker neither stacks listeners nor leaves old rows showing.
                    Player_types_attacking[1].SetActive(false);
                    Player_types_attacking[2].SetActive(false);
                    Player_types_attacking[3].SetActive(false);
                    Player_types_attacking_buttons[1].onClick.RemoveAllListeners();
                    Player_types_attacking_buttons[2].onClick.RemoveAllListeners();
                    Player_types_attacking_buttons[3].onClick.RemoveAllListeners();
                    // Rows fill in check order, claws then jaws then gun; e.g. no claws but jaws
                    // and a loaded pistol puts jaws in row 1 and the pistol in row 2.
                    if (SashleyUnits[0].heroSclawattack != 0)
                    {
                        Player_types_attacking_buttons[++attackSlot].onClick.AddListener(() =>
                        {
                            Player_claws_attacking_window.SetActive(true);
                        });
                        Player_types_attacking_texts[attackSlot].text = Localization_Manager.GetTranslate("BATTLETEXT_CLAWS");
                        Player_types_attacking[attackSlot].SetActive(true);
                    }
                    if (SashleyUnits[0].heroSjawsattack != 0)
                    {
                        Player_types_attacking_buttons[++attackSlot].onClick.AddListener(() =>
                        {
                            Player_jaws_attacking_window.SetActive(true);
                        });
                        Player_types_attacking_texts[attackSlot].text = Localization_Manager.GetTranslate("BATTLETEXT_JAWS");
                        Player_types_attacking[attackSlot].SetActive(true);
                    }
                    if (InventoryController.instance.gunEQ != null)
                    {
                        // A gun is offered only with ammo of its own type.
                        if (InventoryController.instance.gunEQ.gunType == Gun_Item.GunType.Pistol && InventoryController.instance.pistol_ammo > 0)
                        {
                            Player_types_attacking_buttons[++attackSlot].onClick.AddListener(() =>
                            {
                                Player_gun_attacking_window.SetActive(true);
                            });
                            Player_types_attacking_texts[attackSlot].text = Localization_Manager.GetTranslate("BATTLETEXT_PISTOL");
                            Player_types_attacking[attackSlot].SetActive(true);
                        }
                        else if (InventoryController.instance.gunEQ.gunType == Gun_Item.GunType.Revolver && InventoryController.instance.revolver_ammo > 0)
                        {
                            Player_types_attacking_buttons[++attackSlot].onClick.AddListener(() =>
                            {
                                Player_gun_attacking_window.SetActive(true);
                            });
                            Player_types_attacking_texts[attackSlot].text = Localization_Manager.GetTranslate("BATTLETEXT_REVOLVER");
                            Player_types_attacking[attackSlot].SetActive(true);
                        }
                    }
                    break;
                }
            case 3: //Акт
                {
                    LocalClose();
                    ACT_window.SetActive(true);
                    // Remembers the target for the later ACT call.
                    SelectedEnemyID = A;
                    // All six rows hide first, then one row per ACT line is shown with its button
                    // enabled from ACT_active; it expects no more than six ACT lines.
                    for (int i = 0; i < 6; i++)
                    {
                        ACTtexts[i].gameObject.SetActive(false);
                    }
                    for (int i = 0; i < enemiesUnits[A].ACT_lines.Count; i++)
                    {
                        ACTtexts[i].text = enemiesUnits[A].ACT_lines[i];
                        ACTtexts[i].gameObject.SetActive(true);
                        ACTbuttons[i].interactable = enemiesUnits[SelectedEnemyID].ACT_active[i];
                    }
                    // Focus moves to the first enabled row for keyboard or pad navigation; if none
                    // is enabled, focus stays where it was.
                    for (int i = 0; i < enemiesUnits[A].ACT_lines.Count; i++)
                    {
                        if (ACTbuttons[i].interactable)
                        {
                            EventSystem.current.SetSelectedGameObject(ACTtexts[i].gameObject);
                            break;
                        }
                    }
                    break;
                }
            default: { return; }
        }
    }

    /// <summary>
    /// Applies ACT choice ACT_id to the enemy chosen in DoWithEnemyAt, hides the rows, and loads
    /// the description into the first dialogue line and the reaction into the end line. It shows
    /// the first line, locks the menu and sets AttackAfterDialogue so Accept on the end line starts
    /// the enemy turn.
    /// </summary>
    public void ACT(int ACT_id)
    {
        Debug.Log("acting ???");
        enemiesUnits[SelectedEnemyID].Act(ACT_id);
        for (int i = 0; i < 6; i++)
        {
            ACTtexts[i].gameObject.SetActive(false);
        }
        DeltaDialogue1init.Localize(enemiesUnits[SelectedEnemyID].ACT_dialogueDescs[ACT_id]);
        DeltaDialogue2end.Localize(enemiesUnits[SelectedEnemyID].ACT_dialogueReactions[ACT_id]);
        DeltaDialogue1init.transform.parent.gameObject.SetActive(true);
        DeltaDialogue1init.gameObject.SetActive(true);
        isSafe = false;
        AttackAfterDialogue = true;
    }

    /// <summary>
    /// Hides every battle sub-window, including the enemy attack area and the info dialogue; the
    /// opening and win lines are left as they are.
    /// </summary>
    public void LocalClose() // Закрытие всех открытых окошек в боевом UI
    {
        Info_window.SetActive(false);
        ACT_window.SetActive(false);
        Inventory_in_battle.SetActive(false);
        Player_attack_types_window.SetActive(false);
        Player_attacking_window.SetActive(false);
        Player_jaws_attacking_window.SetActive(false);
        Player_claws_attacking_window.SetActive(false);
        Player_gun_attacking_window.SetActive(false);
        Enemy_attacking.SetActive(false);
        DiaWinINFO.transform.parent.gameObject.SetActive(false);
        DiaWinINFO.gameObject.SetActive(false);
    }
    /// <summary>
    /// Only info is handled for party members; every other MethodID value does nothing.
    /// </summary>
    public void DoWithTeamAt(int A) //Выбор сашли боевого меню Info
    {
        switch (MethodID)
        {
            case 1:
                {
                    LocalClose();
                    DiaWinINFO.input = SashleyUnits[A].ShowStats();
                    DiaWinINFO.transform.parent.gameObject.SetActive(true);
                    DiaWinINFO.gameObject.SetActive(true);
                    break;
                } //Информация
        }
    }

    /// <summary>
    /// With no pending NextDialogue it reopens the opening line and refocuses the first battle
    /// button. With one pending and not yet shown, it shows it once, locks the menu and sets
    /// UniqueDialogue, so later calls do nothing until EndbattleDialoguePeacefuly clears it.
    /// </summary>
    public void CloseThem() //Закрытие окошек из кнопок 
    {
        LocalClose();
        if (NextDialogue == null)
        {
            ShowDeltaDialogue2end();
            EventSystem.current.SetSelectedGameObject(instance.firstBattleButton);
        }
        else if (!UniqueDialogue)
        {
            DeltaDialogue2end.transform.parent.gameObject.SetActive(true);
            NextDialogue.SetActive(true);
            isSafe = false;
            UniqueDialogue = true;
        }
    }

    /// <summary>
    /// Unlocks the menu and drops the pending dialogue, so CloseThem goes back to showing the
    /// opening line.
    /// </summary>
    public void EndbattleDialoguePeacefuly() //Event so the dialogue UNIQUE
    {
        isSafe = true;
        NextDialogue = null;
        UniqueDialogue = false;
        EventSystem.current.SetSelectedGameObject(instance.firstBattleButton);
        ShowDeltaDialogue2end();

    }

    public void ShowDeltaDialogue2end()
    {
        DeltaDialogue2end.transform.parent.gameObject.SetActive(true);
        DeltaDialogue2end.gameObject.SetActive(true);
    }

    #region Inputs

    /// <summary>
    /// Cancel is ignored while a NextDialogue is pending, while the menu is locked, or while the
    /// opening line shows; otherwise it closes windows through CloseThem.
    /// </summary>
    private void TryCancel()
    {
        Debug.Log("TryCancel" + isSafe + DeltaDialogue2end.gameObject.activeSelf);
        if (NextDialogue != null)
            return;
        if (isSafe && !DeltaDialogue2end.gameObject.activeSelf)
        {
            CloseThem();
        }
    }

    /// <summary>
    /// Clears dialogue state and starts the enemy turn directly, without the Accept checks in
    /// ConfirmInBattle.
    /// </summary>
    public void SummonEnemyTurn() 
    {
        LocalClose(); 
        UniqueDialogue = false;
        NextDialogue = null;
        EnemyTurn();
        AttackAfterDialogue = false;
    }

    /// <summary>
    /// Makes two checks on each Accept. After an ACT with the end line showing, it either starts
    /// the enemy turn or, if a non-unique NextDialogue is queued, switches to it once. Separately,
    /// after a win with the win line finished and the end line hidden, it disables input and leaves
    /// the battle.
    /// </summary>
    private void ConfirmInBattle()
    {
        if (AttackAfterDialogue && DeltaDialogue2end.gameObject.activeSelf)
        {
            if (NextDialogue == null)
            {
                LocalClose();
                EnemyTurn();
                AttackAfterDialogue = false;
            }
            else if (!UniqueDialogue)
            {
                LocalClose();
                DeltaDialogue2end.gameObject.SetActive(false);
                DeltaDialogue2end.transform.parent.gameObject.SetActive(true);
                NextDialogue.SetActive(true);
                // Clearing it here means a later Accept with the end line showing takes the
                // enemy-turn branch.
                NextDialogue = null;
                isSafe = false;
                UniqueDialogue = false;
            }

        }
        if (PlayerHasWon && WinDialogueLine.finished && !DeltaDialogue2end.gameObject.activeSelf)
        {Debug.LogWarning("won");
            // Further presses do nothing until the next BattleBeggin enables the map again.
            inputActions.MainActionMap.Disable();
            LocalClose();
            LeaveBatle();
        }
    }
    #endregion
}
