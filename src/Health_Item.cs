/*
 * Consumable item asset that, when used, passes heal_effect to the inventory controller's healing
 * and plays the "consume" sound effect.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Healing Item", menuName = "ScriptableObjects/health_item")]
public class Health_Item : Item
{

    public int heal_effect;

    public override void UseIt()
    {
        InventoryController.instance.GetHealing(heal_effect);

        AudioManager.instance.PlaySFX("consume");
    }
}
