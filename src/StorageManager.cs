/*
 * Chest storage panel that moves items between the carried list (8 icons) and the storage list (24
 * icons) held in InventoryController. Each move redraws both icon grids through UpdateStorageUI,
 * then picks a new selected icon for UI navigation. Opening toggles the panel, the busy flag and a
 * chest sound. ChangeMySprite swaps the chest's sprite after a delay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StorageManager : MonoBehaviour
{
    public Image[] storage_items_images;
    public Image[] current_items_images;

    public SpriteRenderer THESpriteRenderer;
    public Sprite Opened;
    public Sprite Closed;
    public void OpenCloseShop()
    {
        // Opening is refused while the player is busy. Closing always goes through and clears the
        // busy flag.
        if (InteractionController.instance.PIsBusy && !gameObject.activeSelf)
            return;
        gameObject.SetActive(!gameObject.activeSelf);
        InteractionController.instance.PIsBusy = gameObject.activeSelf;
        if(gameObject.activeSelf)
            AudioManager.instance.PlaySFX("chest_open");
		else
			AudioManager.instance.PlaySFX("chest_close");
    }
    public void ChangeMySprite(SpriteRenderer spriteRenderer)
    {
        THESpriteRenderer = spriteRenderer;
        // This reads activeSelf at call time, so calling it after the toggle shows the open sprite
        // 0.2 s later or the closed one 0.9 s later.
        if (gameObject.activeSelf)
            Invoke("OpenIt", 0.2f);
        else
            Invoke("CloseIt", 0.9f);
    }
    private void CloseIt()
    {
        THESpriteRenderer.sprite = Closed;
    }
    private void OpenIt()
    {
        THESpriteRenderer.sprite = Opened;
    }
    public void ToStorage(int index)
    {
        // 24 is the storage grid size, so a full storage blocks the move.
        if (InventoryController.instance.storage_items.Count == 24)
            return;
        InventoryController.instance.storage_items.Add(InventoryController.instance.pickeditems[index]);
        InventoryController.instance.pickeditems.RemoveAt(index);
        UpdateStorageUI(true);
        // Picks the selection after the move. If the removed item was last, it selects the new
        // last icon (index 3 of 4 leaves 3 items, so icon 2). If items remain, it selects the icon
        // now at the same index. If none remain, it selects storage icon 0.
        if(index != 0 && index == InventoryController.instance.pickeditems.Count)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(current_items_images[index - 1].gameObject);
        }            
        else if(InventoryController.instance.pickeditems.Count >= 1)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(current_items_images[index].gameObject);
        }
        else if (InventoryController.instance.pickeditems.Count == 0)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(storage_items_images[index].gameObject);
        }

    }
    public void ToInventory(int index)
    {
        if (InventoryController.instance.GetEmptySlots() == 0)
            return;
        InventoryController.instance.pickeditems.Add(InventoryController.instance.storage_items[index]);
        InventoryController.instance.storage_items.RemoveAt(index);
        UpdateStorageUI(false);
        // Applies the same selection rule mirrored, falling back to the carried grid when storage
        // empties.
        if(index != 0 && index == InventoryController.instance.storage_items.Count)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(storage_items_images[index - 1].gameObject);
        }
            
        else if(InventoryController.instance.storage_items.Count >= 1)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(storage_items_images[index].gameObject);
        }
        else if(InventoryController.instance.storage_items.Count == 0)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(current_items_images[index].gameObject);
        }
    }

    private void OnEnable()
    {
        UpdateStorageUI(false);
        // Selects the first carried icon, else the first stored one. With both lists empty, the
        // previous selection is left as it was.
        if(InventoryController.instance.pickeditems.Count != 0)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(current_items_images[0].gameObject);
        } 
        else if(InventoryController.instance.storage_items.Count != 0)
        {
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(storage_items_images[0].gameObject);
        }
    }
    /// <summary>
    /// Shows one icon per item in each list and hides the rest, relying on at most 8 carried and 24
    /// stored items.
    /// </summary>
    void UpdateStorageUI(bool toStorage)
    {
        for (int i = 0; i < InventoryController.instance.storage_items.Count; i++)
        {
            storage_items_images[i].sprite = InventoryController.instance.storage_items[i].item_icon;
            storage_items_images[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < InventoryController.instance.pickeditems.Count; i++)
        {
            current_items_images[i].sprite = InventoryController.instance.pickeditems[i].item_icon;
            current_items_images[i].gameObject.SetActive(true);
        }
        // Hides the unused carried slots up to the fixed count of 8.
        for (int i = InventoryController.instance.pickeditems.Count; i < 8; i++)
        {
            current_items_images[i].gameObject.SetActive(false);
        }
        for (int i = InventoryController.instance.storage_items.Count; i < 24; i++)
        {
            storage_items_images[i].gameObject.SetActive(false);
        }
    }
}
