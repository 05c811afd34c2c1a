/*
 * Shop panel that toggles itself open and closed. It sells items by index from the parallel prices
 * and items arrays and shows localized heal descriptions and the player's money.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopLogic : MonoBehaviour
{
    public int[] prices;
    public Health_Item[] items;

    public Text CurrentMoney;

    public Text[] Descs;
    public void OpenCloseShop()
    {
        // Opening is refused while the player is busy. Closing always works, and the busy flag
        // then follows the panel state.
        if (InteractionController.instance.PIsBusy && !gameObject.activeSelf)
            return;
        gameObject.SetActive(!gameObject.activeSelf);
        InteractionController.instance.PIsBusy = gameObject.activeSelf;
    }
    public void TryToBy(int index)
    {
        // A purchase needs enough money and at least one empty slot; otherwise nothing changes.
        if (InventoryController.instance.krons < prices[index] || InventoryController.instance.GetEmptySlots() == 0)
        {
            return;
        }
        InventoryController.instance.krons -= prices[index];
        InventoryController.instance.pickeditems.Add(items[index]);
        UpdateCurrentMoney();
        // Index 0 plays one drop sound; every other index plays the other.
        if (index == 0)
            AudioManager.instance.PlaySFX("soda_drop");
        else
            AudioManager.instance.PlaySFX("salafan_drop");
    }
    private void OnEnable()
    {
        string restoreText = Localization_Manager.GetTranslate("SHOP_restore", -1);
        string hpText = Localization_Manager.GetTranslate("HP", -1);
        // Descs[i] describes items[i], so items needs at least as many entries as Descs.
        for (int i = 0; i < Descs.Length; i++)
        {
            Descs[i].text = restoreText + items[i].heal_effect.ToString() + hpText;
        }
        UpdateCurrentMoney();
    }
    void UpdateCurrentMoney()
    {
        CurrentMoney.text = Localization_Manager.GetTranslate("SHOP_you_have", -1) + InventoryController.instance.krons.ToString() + "K";
    }
}
