/*
 * World pickup. Unless CanInteractQ blocks it or the item was already taken, it adds theItem to
 * the inventory when fewer than 8 items are held, shows the new-item dialogue and hides its own
 * object. At exactly 8 items it shows a full-inventory message instead. After either branch, it
 * calls the base Interact.
 */
using UnityEngine;

public class PickUpItem : Interaction_Script
{
    public Item theItem;
    public bool wastaken;

    // Start is called before the first frame update
    void Start()
    {
        // Every pickup sets WasCheckedFirst on Start, whereas LootBox sets it only for boxes
        // already taken.
        WasCheckedFirst = true;
    }


    //метод с кнопкой
    public override void Interact()
    {
        if (CanInteractQ())
        {
            return;
        }

        if (wastaken)
        {
            return;
        }

        if (InventoryController.instance.pickeditems.Count < 8)
        {
            InteractionController.instance.ShowDialogueNewItem(theItem.item_name_key);
            InventoryController.instance.pickeditems.Add(theItem);
            wastaken = true;

            Debug.Log("taken " + theItem.item_name_key);


            // The object is deactivated, but base.Interact still runs later in this same call.
            gameObject.SetActive(false);
        }
        else if (InventoryController.instance.pickeditems.Count == 8)
        {
            BattleSystem.instance.DialogueShow(true);
            InteractionController.instance.ChangeUndShowUniversalDialogue("You can't take more items. Your inventory is full.");
        }




        base.Interact();

    }
}
