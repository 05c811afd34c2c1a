/*
 * Holds the player's eight-slot item list, equipped armor, weapon and gun, ammo, money and keycard
 * level, and keeps the inventory UI in step with them. Opening goes through ToggleInventory, which
 * checks InteractionController's flags and then refreshes slots, equipment, health and party
 * panels. Consume dispatches on the item type to use, equip by swapping, or discard an item, then
 * moves UI selection to a valid slot. Damage, healing, non-fatal death with teleport and revive
 * all operate on the first HeroStats from BattleSystem.SashleyUnits. Start subscribes to language
 * changes and battle start, and OnDestroy removes those handlers again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
public class InventoryController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; InteractionController and other scripts reach the inventory through this.
    /// </summary>
    public static InventoryController instance;

    public byte targetteammate;
    public delegate void InventoryChangeHanler();
    public static event InventoryChangeHanler OnNewItem;
    public static event InventoryChangeHanler OnDeath;

    /// <summary>
    /// Capped at eight entries by PickUp, matching GetEmptySlots; pickeditems_images must have at
    /// least that many entries, because slot i shows item i.
    /// </summary>
    public List<Item> pickeditems = new List<Item>();
    public List<Item> storage_items;

    public bool isOpen;


    ///////////////////////////////// UI ITEMS SECTION
    [Space]
    [Header("UI items section")]
    [SerializeField] private GameObject inventory_is_full_text;
    public GameObject ui_Window;

    public Image[] pickeditems_images;
    public GameObject firstItem;

    [Space]
    [Header("UI item desc")]
    public GameObject ui_Description_Window;
    public Image description_Image;
    public Text description_Title;
    public Text description_Desc;


    //////////////////////////////// EQUIPMENT
    [Space(15)]
    [Header("Equipment")]
    public Item armorEQ;
    public Item weaponEQ;
    public Gun_Item gunEQ;
    public int pistol_ammo;
    public int revolver_ammo;
    public Text pistol_ammo_text;
    public Text revolver_ammo_text;
    public Text gun_info_text;

    [SerializeField] private Image armorEQ_image;
    [SerializeField] private Image weaponEQ_image;
    [SerializeField] private Image gunEQ_image;
    [SerializeField] private HeroStats playerStats;
    [SerializeField] private Text hp_show;
    [SerializeField] private Text EQ_stats;
    [SerializeField] private Text krons_text;

    public int krons;

    /////////////////////////////// KEYCARDS
    [Space(10)]
    [Header("Keycards")]
    public Image Keycard_Placeholder;
    public Sprite[] Keycard_Images;
    /// <summary>
    /// Only ever increases through ChangeKeycard, and it also indexes Keycard_Images.
    /// </summary>
    public int Keycard_lvl;

    /////////////////////////////// PLAYERDEATH
    [Space(10)]
    [Header("Death Mechanic")]
    [SerializeField] public Vector3 DeathPosition;
    public Vector3 PersonalHell_position;
    /// <summary>
    /// While true, ToggleInventory() refuses to open; NonFatalDeath sets it and Revive clears it.
    /// </summary>
    public bool Dead;
    public bool WasInBattle;
    public GameObject GameOver_Screen; // To make game be over

    /////////////////////////////// CHOOSE WHOM HEAL
    [Space(10)]
    [Header("Choose whom will be healed")]
    public GameObject ChooseWhomHeal_Window;
    public GameObject[] WhomHeal;
    public Text[] WhomHeal_name;
    public Text[] WhomHeal_health;
    public Image[] WhomHeal_bar;


    private SXSNewControls inputActions;

    void Awake()
    {
        instance = this;
    }

    public void NewItemEvent()
    {
        // Raises the static OnNewItem event directly, with no null-conditional.
        OnNewItem();
    }

    // Start is called before the first frame update
    void Start()
    {
        // The player's stats are taken from the first battle unit, so BattleSystem.instance and
        // its SashleyUnits list must already be filled when this Start runs.
        playerStats = BattleSystem.instance.SashleyUnits[0];
        Localization_Manager.OnLanguageChange += LocalizePlayersItems;
        BattleSystem.BattleBegin += MakeOffInventory;
    }

    private void OnDestroy()
    {
        Localization_Manager.OnLanguageChange -= LocalizePlayersItems;
        BattleSystem.BattleBegin -= MakeOffInventory;
    }

    public void ChangeKeycard(int LVL)
    {
        // Only upgrades: a card of level 1 picked up after level 2 leaves both the level and the
        // sprite unchanged.
        if (LVL > Keycard_lvl)
        {
            Keycard_lvl = LVL;
            //Change card and level
            Keycard_Placeholder.sprite = Keycard_Images[LVL];
        }
    }

    void LocalizePlayersItems()
    {
        // Refreshes the equipment texts, whose labels come from Localization_Manager, before
        // re-localizing each carried item.
        Update_Equipment();
        for (int i = 0; i < pickeditems.Count; i++)
        {
            pickeditems[i].Localize();
        }
    }

    public void ToggleInventory()
    {
            // Opening is blocked while another window has the player busy, but closing is still
            // allowed, because an open inventory sets PIsBusy itself. Pause and death block both
            // directions.
            if ((InteractionController.instance.PIsBusy && !isOpen) || InteractionController.instance.GameOnPause || Dead)
                return;

            isOpen = !isOpen;
            // Tying the busy flag to isOpen means closing the inventory also frees movement and
            // interaction again.
            InteractionController.instance.PIsBusy = isOpen;

            ui_Window.SetActive(isOpen);
            Debug.Log("inv");

            AudioManager.instance.PlaySFX("inventoryOpen");
            if (isOpen)
            {
                Update_UI();
                HideDesc();
                Update_Health();
                Update_Equipment();
                PartyInfoReload();
                if (firstItem.activeSelf)
                {
                    // Clearing the selection first forces the EventSystem to treat firstItem as
                    // newly selected, even if it was selected before the window was hidden.
                    EventSystem.current.SetSelectedGameObject(null);
                    EventSystem.current.SetSelectedGameObject(firstItem);
                    Debug.Log("heeeeey");
                    // Fills the description panel with the first slot's item so the panel matches
                    // the initial selection.
                    ShowDesc(0);
                }
            }
    }
    //To make optimisation, we will keep inventory invisible all the time.
    public void MakeOffInventory()
    {
        // Called on BattleBegin. It hides the window and resets isOpen but leaves PIsBusy alone;
        // InteractionController.BattleBegin sets that flag for the battle.
        ui_Window.SetActive(false);
        isOpen = false;
    }

    /// <summary>
    /// Sets an explicit state instead of flipping it. A request matching the current state does
    /// nothing, and unlike the parameterless version it does not check pause or death.
    /// </summary>
    public void ToggleInventory(bool open)
    {
        if (InteractionController.instance.PIsBusy && !isOpen)
            return;
        if (open == isOpen)
            return;

        // isOpen and PIsBusy are set together in one chained assignment, so the two flags stay
        // equal.
        InteractionController.instance.PIsBusy = isOpen = open;

        ui_Window.SetActive(open);
        Debug.Log("inv");

        AudioManager.instance.PlaySFX("inventoryOpen");
        if (open)
        {
            Update_UI();
            HideDesc();
            Update_Health();
            Update_Equipment();
            PartyInfoReload();
            if (firstItem.activeSelf)
            {
                EventSystem.current.SetSelectedGameObject(null);
                EventSystem.current.SetSelectedGameObject(firstItem);
                Debug.Log("heeeeey");
                ShowDesc(0);
            }
        }
    }

    public void GetHealing(int A)
    {
        playerStats.heroSperhealth += A;
        AudioManager.instance.PlaySFX("sfx_consume");
        // The health is clamped after adding, so healing 10 at 15 of 20 stops at 20; a negative
        // amount cannot push it below 0.
        playerStats.heroSperhealth = Mathf.Clamp(playerStats.heroSperhealth, 0, playerStats.heroSmaxhealth);
    }

    public void FatalDeath()
    {
        GameOver_Screen.SetActive(true);
        // Disabling InteractionController also runs its OnDisable, which turns off the interact
        // and inventory input, leaving the game-over screen as the only active state.
        this.enabled = false;
        InteractionController.instance.enabled = false;
    }

    public void NonFatalDeath()
    {
        playerStats.heroSperhealth = 0;
        // OnDeath is raised after health is zeroed, so handlers already see the dead value.
        OnDeath?.Invoke();
        if (InteractionController.instance.InBattle)
        {
            // Records whether the death interrupted a battle, so Revive can restore the battle
            // window and flags.
            WasInBattle = true;
            InteractionController.instance.InBattle = false;
        }
        else
        {
            WasInBattle = false;
        }
        InteractionController.instance.PIsBusy = false;
        InteractionController.instance.battleWindow.SetActive(false);
        Transform PlayerTransform = BattleSystem.instance.SashleyPlayer.GetComponent<Transform>();
        // The spot of death is saved before the teleport, because Revive moves the player back to
        // DeathPosition.
        DeathPosition = PlayerTransform.position;
        PlayerTransform.position = PersonalHell_position;
        Dead = true;
    }

    public void Revive()
    {
        if (WasInBattle)
        {
            InteractionController.instance.InBattle = true;
            InteractionController.instance.PIsBusy = true;
            InteractionController.instance.battleWindow.SetActive(true);
        }
        Transform PlayerTransform = BattleSystem.instance.SashleyPlayer.GetComponent<Transform>();
        PlayerTransform.position = DeathPosition;
        // A revived player returns with 2 health, not with full health.
        playerStats.heroSperhealth = 2;
        Dead = false;
    }

    public void GetDamage(int A)
    {
        // Any hit above 256 skips armor and the non-fatal path and ends the game at once.
        if(A > 256)
        {
            FatalDeath();
            return;
        }
        // Total armor is the hero's base armor plus the value from the equipped armor item, so
        // armorEQ must not be null.
        float ARMOUR = playerStats.heroSarmor + armorEQ.ReturnOrped();
        // A player at 1 health or less is not damaged further; the hit triggers NonFatalDeath
        // instead.
        if (playerStats.heroSperhealth > 1)
        {
            // Damage is reduced by the fraction 0.15·armor/(1+0.15·armor) and kept between 1 and
            // the raw hit. Example: a hit of 10 with armor 4 gives 0.6/1.6 = 0.375, so 10 − 3.75 =
            // 6.25, which Convert.ToInt32 turns into 6.
            playerStats.heroSperhealth -= Convert.ToInt32(Mathf.Clamp(A - (A * ((ARMOUR * (0.15f)) / (1 + (ARMOUR * (0.15f))))), 1, A));
            // The lower bound of 1 means a hit never kills directly; the player reaches 1 health,
            // and only the next hit starts the death sequence.
            playerStats.heroSperhealth = Mathf.Clamp(playerStats.heroSperhealth, 1, playerStats.heroSmaxhealth);
        }
        else
        {
            //DEATH!
            NonFatalDeath();
        }
        AudioManager.instance.PlaySFX("hitsound");
        VibrationGamepad(0.4f, 0.4f);
    }
    
    public void VibrationGamepad(float strength, float time)
    {
        // With no gamepad connected, Gamepad.current cannot be used, so vibration is skipped.
        if (Gamepad.all.Count == 0)
        {
            return;
        }    
        Gamepad.current.SetMotorSpeeds(strength, strength);
        // Invoke looks the method up by its name string, so renaming StopVibration would silently
        // stop the motors from being reset.
        Invoke("StopVibration", time);
    }

    private void StopVibration()
    {
        if (Gamepad.all.Count == 0)
        {
            return;
        }
        Gamepad.current.SetMotorSpeeds(0, 0);
    }

    public void PickUp(Item item)
    {
        // Eight is the slot capacity; GetEmptySlots uses the same number.
        if(pickeditems.Count < 8) {
            pickeditems.Add(item);
            item.Localize_interface();
            Debug.Log("PICK UP");
			Update_UI();
		}
        else
        {
            inventory_is_full_text.SetActive(true);
            Debug.Log("INVENTORY IS FULL");
        }
    }

    public void Update_Health()
    {
        hp_show.text = playerStats.heroSperhealth.ToString() + "/" + playerStats.heroSmaxhealth.ToString();
    }

    public void AddMoney(int newMoney)
    {
        krons += newMoney;
        krons_text.text = krons.ToString() + "K";
    }

    private void Update_UI()
    {
        krons_text.text = krons.ToString() + "K";
        pistol_ammo_text.text = pistol_ammo.ToString();
        revolver_ammo_text.text = revolver_ammo.ToString();
        // All slots are hidden first, so after an item is removed the slot past the new end does
        // not keep showing a stale icon.
        HideAll();
        for (int i = 0; i < pickeditems.Count; i++)
        {
            pickeditems_images[i].sprite = pickeditems[i].item_icon;
            pickeditems_images[i].gameObject.SetActive(true);
            pickeditems[i].Localize_interface();
        }
    }
    public void Update_Equipment()
    {
        armorEQ_image.sprite = armorEQ.item_icon;
        weaponEQ_image.sprite = weaponEQ.item_icon;
        if (gunEQ != null)
        {
            gunEQ_image.enabled = true;
            gunEQ_image.sprite = gunEQ.item_icon;
            gun_info_text.text = Localization_Manager.GetTranslate("INVENTORYTAB_range_atk") + gunEQ.damage.ToString();
        }
        else
        {
            gunEQ_image.enabled = false;
            gun_info_text.text = Localization_Manager.GetTranslate("INVENTORYTAB_no_range_atk");
        }
        Debug.Log(Localization_Manager.GetTranslate("MENUTAB_settings", 1));
        // Attack and defense are shown as the equipped item's value plus the hero's base stat, so
        // weaponEQ and armorEQ must both be set.
        EQ_stats.text = Localization_Manager.GetTranslate("INVENTORYTAB_atk") + (weaponEQ.ReturnOrped() + playerStats.heroSattack).ToString() + "\n" + Localization_Manager.GetTranslate("INVENTORYTAB_def") + (armorEQ.ReturnOrped() + playerStats.heroSarmor).ToString();
    }

    private void HideAll()
    {
        foreach (Image image in pickeditems_images)
        {
            image.gameObject.SetActive(false);
        }
    }

    public void PartyInfoReload()
    {
        List<HeroStats> CurrentSashleyTeam = BattleSystem.instance.SashleyUnits;
        // Entries 1 and 2 are hidden before the loop, so a smaller party leaves them off. The loop
        // then shows one entry per team member, which limits the party to the size of the WhomHeal
        // arrays.
        WhomHeal[1].SetActive(false);
        WhomHeal[2].SetActive(false);
        for (int i = 0; i < CurrentSashleyTeam.Count; i++)
        {
            WhomHeal[i].SetActive(true);
            //Name
            WhomHeal_name[i].text = CurrentSashleyTeam[i].heroSname;
            WhomHeal_name[i].color = CurrentSashleyTeam[i].heroSnamecolor;
            //Health Text
            WhomHeal_health[i].text = CurrentSashleyTeam[i].heroSperhealth.ToString() + "/" + CurrentSashleyTeam[i].heroSmaxhealth.ToString();
            //Bar filling
            WhomHeal_bar[i].fillAmount = Convert.ToSingle(CurrentSashleyTeam[i].heroSperhealth) / Convert.ToSingle(CurrentSashleyTeam[i].heroSmaxhealth);
            WhomHeal_bar[i].color = CurrentSashleyTeam[i].heroShealthcolor;
        }
    }

    public void ShowDesc(int id)
    {
        // The picture comes from the slot image rather than the item, so Update_UI must have run
        // since the last change to pickeditems; id must be below pickeditems.Count.
        description_Image.sprite = pickeditems_images[id].sprite;
        description_Title.text = pickeditems[id].item_name;
        description_Desc.text = pickeditems[id].item_desc;
        ui_Description_Window.SetActive(true);
    }

    public void HideDesc()
    {
        ui_Description_Window.SetActive(false);
    }

    public int GetEmptySlots()
    {
        // Counts free slots against the fixed capacity of eight used by PickUp.
        return (8 - pickeditems.Count);
    }

    public void Consume(int id)
    {
        switch (pickeditems[id].item_type)
        {
            case Item.ItemType.Consumable:
                // The item is used before it is removed, so UseIt still runs while the item is in
                // the list at id.
                pickeditems[id].UseIt();
                pickeditems.RemoveAt(id);
                Update_UI();
                Update_Health();
                PartyInfoReload();
                break;
            case Item.ItemType.Static:
                pickeditems[id].UseIt();
                break;
            case Item.ItemType.Armor:
                Debug.Log("EQUIPMENT ARMOR " + pickeditems[id].name);
                Item tempA = pickeditems[id];
                // Equipping swaps the worn armor into the same slot, so the item count stays the
                // same and armorEQ is never left empty.
                pickeditems[id] = armorEQ;
                armorEQ = tempA;
                Update_UI();
                Update_Equipment();
                break;
            case Item.ItemType.Weapon:
                Debug.Log("EQUIPMENT WEAPON " + pickeditems[id].name);
                Item tempW = pickeditems[id];
                pickeditems[id] = weaponEQ;
                weaponEQ = tempW;
                Update_UI();
                Update_Equipment();
                break;
            case Item.ItemType.Gun:
                Debug.Log("EQUIPMENT WEAPON " + pickeditems[id].name);
                // With a gun already equipped the two are swapped in place. With no gun, the item
                // leaves the list, and the count drops by one.
                if (gunEQ != null)
                {
                    Item tempG = pickeditems[id];
                    pickeditems[id] = gunEQ;
                    gunEQ = tempG as Gun_Item;
                }
                else
                {
                    gunEQ = pickeditems[id] as Gun_Item;
                    pickeditems.RemoveAt(id);
                }
                Update_UI();
                Update_Equipment();
                break;
            case Item.ItemType.Keycard:
                // The keycard's level comes from ReturnOrped and goes through ChangeKeycard, so a
                // lower card is still consumed but has no effect.
                ChangeKeycard(pickeditems[id].ReturnOrped());
                pickeditems.RemoveAt(id);
                Update_UI();
                break;
            case Item.ItemType.Examine:
                pickeditems[id].UseIt();
                break;

        }
        //Set to previous item
        if (id != 0 && id == pickeditems.Count)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(pickeditems_images[id - 1].gameObject);
        }
        else if (pickeditems.Count >= 1)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(pickeditems_images[id].gameObject);
        }
        else if (pickeditems.Count == 0)
        {
            HideDesc();
        }
    }
}
