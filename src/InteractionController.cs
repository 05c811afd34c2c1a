/*
 * Routes the player's interact and inventory input into world interactions, and owns the shared
 * busy, battle and pause flags that other scripts read before acting. Awake registers this
 * instance as the static singleton and binds the input callbacks. An interact press probes a small
 * circle for a collider and forwards to its Interaction_Script. It also opens and closes the
 * examine window, the battle window and the localized item and universal dialogues. Every window
 * it opens sets PIsBusy, and every window it closes clears it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using DialogueSystem;
public class InteractionController : MonoBehaviour
{
    public Button SaveButton;
    public delegate void TestDelegate(int argument);
    public event TestDelegate TestAction;
    /// <summary>
    /// Static singleton assigned in Awake, so other scripts can reach it from their Start or later.
    /// </summary>
    public static InteractionController instance;
    [Header("Detection Parameters")]
    public GameObject player;
    public Transform detectionPoint;
    private const float detectionRadius = 0.2f;
    public LayerMask detectionLayer;
    public GameObject detectedObject;

    [Header("Examine Fields")]
    public GameObject examineWindow;
    public Image examineImage;
    public Text examineText;
    public bool isExamining;

    [Header("Other")]
    public GameObject battleWindow;
    public bool InBattle;
    /// <summary>
    /// PlayerController stops movement while this is true, and InventoryController refuses to open
    /// while it is true; battles, examining and the open inventory all set it.
    /// </summary>
    public bool PIsBusy;
    public bool GameOnPause;
    public DialogueLine dialogue_universal;
    public DialogueLine dialogue_universal_before_item;
    public DialogueLine dialogue_new_item;
    private SXSNewControls inputActions;

    // Start is called before the first frame update
    private void Start()
    {
        // Only handlers that subscribed before this Start runs receive the call; the
        // null-conditional makes it a no-op with no subscribers.
        TestAction?.Invoke(1999);
    }

    public void InvokeSaveButton()
    {
        SaveButton.onClick.Invoke();
    }

    void Awake()
    {
        instance = this;
        inputActions = new SXSNewControls();
        // The inventory fires on performed and interact on started, so a held interact button
        // triggers only one interaction per press.
        inputActions.MainActionMap.Inventory.performed += ctx => TryInventory();
        inputActions.MainActionMap.interact.started += ctx => TryInteraction();
        // BattleBegin is a static event, so it is removed again in OnDestroy; otherwise the event
        // would keep calling ExamineStop on a destroyed object.
        BattleSystem.BattleBegin += ExamineStop;
        inputActions.MainActionMap.Enable();
    }

    /// <summary>
    /// Disabling this component, as FatalDeath does, runs this method and turns off both the
    /// interact and the inventory bindings.
    /// </summary>
    private void OnDisable()
    {
        inputActions.MainActionMap.Disable();
    }

    private void OnDestroy()
    {
        BattleSystem.BattleBegin -= ExamineStop;
        inputActions.MainActionMap.Disable();
    }

    void TryInventory()
    {
        if (!InBattle)
            InventoryController.instance.ToggleInventory();
    }

    void TryInteraction()
    {
        // DetectObject runs first and refreshes detectedObject, so the GetComponent call below
        // always targets the collider found on this press.
        if (DetectObject() && !InBattle)
        {
            detectedObject.GetComponent<Interaction_Script>().TryToInteract();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeUndShowUniversalDialogue(string text)
    {
        dialogue_universal.Localize(text);
        dialogue_universal.gameObject.SetActive(true);
    }

    public void ChangeUndShowUniversalBeforeItemDialogue(string text)
    {
        dialogue_universal_before_item.Localize(text);
        dialogue_universal_before_item.gameObject.SetActive(true);
    }

    public void PrepareNewItemText(string item_name)
    {
        Debug.LogWarning(item_name);
        // Concatenates the translated "DIA_new_item" prefix with the translated item key, but only
        // fills the text; the dialogue object is not activated here.
        dialogue_new_item.input = Localization_Manager.GetTranslate("DIA_new_item") + Localization_Manager.GetTranslate(item_name);
    }

    public void ShowDialogueNewItem(string item_name)
    {
        Debug.Log("newitemlolxd " + item_name);
        BattleSystem.instance.DialogueShow(true);
        dialogue_new_item.input = Localization_Manager.GetTranslate("DIA_new_item") + Localization_Manager.GetTranslate(item_name);
        dialogue_new_item.gameObject.SetActive(true);
    }
    /// <summary>
    /// Same as the string overload, but it takes the localization key from the item's
    /// item_name_key.
    /// </summary>
    public void ShowDialogueNewItem(Item item)
    {
        Debug.Log("newitemlolxd " + item.item_name_key);
        BattleSystem.instance.DialogueShow(true);
        dialogue_new_item.input = Localization_Manager.GetTranslate("DIA_new_item") + Localization_Manager.GetTranslate(item.item_name_key);
        dialogue_new_item.gameObject.SetActive(true);
    }

    public void BattleBegin()
    {
        battleWindow.SetActive(true);
        EventSystem.current.SetSelectedGameObject(BattleSystem.instance.firstBattleButton);
        // Both flags are set together, so movement and inventory stay blocked until BattleEnd
        // clears them.
        InBattle = PIsBusy = true;
    }

    public void BattleEnd()
    {
        battleWindow.SetActive(false);
        InBattle = false;
        PIsBusy = false;
    }

    //Try to check if theres anything interactable
    bool DetectObject()
    {
        // Returns the single first collider on detectionLayer within 0.2 units of detectionPoint;
        // a miss also clears detectedObject.
        Collider2D obj = Physics2D.OverlapCircle(detectionPoint.position, detectionRadius, detectionLayer);
        if (obj == null)
        {
            detectedObject = null;
            return false;
        }
        else
        {
            detectedObject = obj.gameObject;
            return true;
        }
    }

    public void ExamineStop()
    {
        examineWindow.SetActive(false);
        isExamining = false;
        PIsBusy = false;
    }
    public void ExamineItem(Examine item)
    {
        // Acts as a toggle: a second call closes the window whatever item is passed, and the
        // item's sprite and text are read only when opening.
        if (isExamining)
        {
            examineWindow.SetActive(false);
            isExamining = false;
            PIsBusy = false;
        }
        else
        {
            examineImage.sprite = item.ExamineSprite;
            examineText.text = Localization_Manager.GetTranslate(item.DescText);
            examineWindow.SetActive(true);
            isExamining = true;
            PIsBusy = true;
        }
    }
}
