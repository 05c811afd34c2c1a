/*
 * A battle inventory menu over InventoryController's pickeditems list. On enable it redraws the
 * item slots and focuses the first one. Consume uses the item at an index and removes only
 * consumables, then redraws. Focus then moves to whatever slot now holds that index, or back one
 * slot when the last item went; if the list is empty, the description closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class Inventory_system_in_battle : MonoBehaviour
{

	public InventoryController inventoryController;
	
	[Header("UI items section")]
	public Image[] pickeditems_images;
	public GameObject ui_Window;
	
    [Header("UI item desc")]
    public GameObject ui_Description_Window;
    public Text description_Title;
    public Text description_Desc;
	
	
    void OnEnable()
    {
		Update_UI();
		// Clearing the selection first forces the selection to be applied again even if this slot
		// was already selected.
		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.SetSelectedGameObject(pickeditems_images[0].gameObject);
    }
	
	
    public void ShowDesc(int id)
    {
        description_Title.text = inventoryController.pickeditems[id].item_name;
		description_Desc.text = inventoryController.pickeditems[id].item_desc;
		ui_Description_Window.SetActive(true);
    }

    public void HideDesc()
    {
		ui_Description_Window.SetActive(false);
    }
	
    void Update_UI()
    {
		// Hiding everything first keeps slots beyond the current count hidden after an item is
		// removed.
		HideAll();
        // pickeditems_images must have at least as many entries as there are items.
        for (int i = 0; i < inventoryController.pickeditems.Count; i++)
        {
			pickeditems_images[i].sprite = inventoryController.pickeditems[i].item_icon;
			pickeditems_images[i].gameObject.SetActive(true);
			
        }
    }

    void HideAll()
    {
        foreach(Image image in pickeditems_images)
        {
			image.gameObject.SetActive(false);
        }
    }
	
    public void Consume(int id)
	{
        switch (inventoryController.pickeditems[id].item_type)
        {
			  case Item.ItemType.Consumable:
					inventoryController.pickeditems[id].UseIt();
					inventoryController.pickeditems.RemoveAt(id);
					Update_UI();
					break;
			  case Item.ItemType.Static:
					inventoryController.pickeditems[id].UseIt();
					break;
			  case Item.ItemType.Examine:
					inventoryController.pickeditems[id].UseIt();
					break;
        }
		// For example, consuming index 2 of three items leaves a count of 2, so slot 1 is
		// selected. Consuming the only item leaves nothing, so the description closes.
		// Non-consumables keep the count, so the same slot stays selected.
		if(id != 0 && id == inventoryController.pickeditems.Count)
        {
			EventSystem.current.SetSelectedGameObject(null);
			EventSystem.current.SetSelectedGameObject(pickeditems_images[id-1].gameObject);
		}
		else
        {
			if(inventoryController.pickeditems.Count >= 1)
			{
			EventSystem.current.SetSelectedGameObject(null);
			EventSystem.current.SetSelectedGameObject(pickeditems_images[id].gameObject);
			}
			else
            {
				HideDesc();
            }
        }
    }
}
