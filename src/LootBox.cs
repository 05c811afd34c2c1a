/*
 * Container the player opens to receive one item. On a first interaction with fewer than 8 items
 * held, it opens, shows the before-item dialogue and the item's name, adds theItem to the
 * inventory and marks itself taken. With exactly 8 items held, it opens and shows a full-inventory
 * message instead. CloseBox restores the closed look; it is subscribed to
 * InventoryController.OnNewItem only after a take and removes itself when it fires.
 */
using UnityEngine;

public class LootBox : Interaction_Script
{
    public Item theItem;
    public bool wastaken;

    public Sprite openedSprite;
    public Sprite closedSprite;
    public string TextBeforeItem;

    private SpriteRenderer spriteRenderer;

    public GameObject TakingDialogue;


    // Start is called before the first frame update
    void Start()
    {

        spriteRenderer = GetComponent<SpriteRenderer>();
        // The sprite the renderer starts with becomes closedSprite, replacing any value set in the
        // inspector.
        closedSprite = spriteRenderer.sprite;

        if (wastaken)
        {
            WasCheckedFirst = true;
        }
    }


    public void CloseBox()
    {
        spriteRenderer.sprite = closedSprite;
        Debug.LogWarning("slosed " + gameObject.name);

        InventoryController.OnNewItem -= CloseBox;
    }


    public override void Interact()
    {

        // A true result from CanInteractQ blocks the interaction, so nothing changes.
        if (CanInteractQ())
        {
            return;
        }

        if (InventoryController.instance.pickeditems.Count < 8 && !wastaken)
        {
            // Subscribed before the dialogue opens so the box shows its closed sprite again when
            // the inventory next raises OnNewItem; because CloseBox unsubscribes itself, this
            // happens once per take.
            InventoryController.OnNewItem += CloseBox;

            InteractionController.instance.ChangeUndShowUniversalBeforeItemDialogue(TextBeforeItem);
            InteractionController.instance.PrepareNewItemText(theItem.item_name_key);
            spriteRenderer.sprite = openedSprite;
            BattleSystem.instance.DialogueShow(true);
            TakingDialogue.SetActive(true);

            // The item is added and the box marked taken in the same call, so later interactions
            // fall through both branches.
            InventoryController.instance.pickeditems.Add(theItem);
            wastaken = true;
        }
        else if (InventoryController.instance.pickeditems.Count == 8 && !wastaken)
        {
            spriteRenderer.sprite = openedSprite;
            BattleSystem.instance.DialogueShow(true);
            InteractionController.instance.ChangeUndShowUniversalDialogue("You can't take more items. Your inventory is full.");
        }
    }
}
