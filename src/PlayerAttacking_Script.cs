using UnityEngine;

public class PlayerAttacking_Script : MonoBehaviour
{
    void OnEnable()
    {
        int AttackedID = BattleSystem.instance.attacked_enemy;
        Gun_Item gun = InventoryController.instance.gunEQ;
        BattleSystem.instance.player_gun_name_attacking.text = gun.item_name;
        // One bullet of the gun's own type per shot.
        if (gun.gunType == Gun_Item.GunType.Pistol) InventoryController.instance.pistol_ammo--;
        else InventoryController.instance.revolver_ammo--;
        BattleSystem.instance.enemiesUnits[AttackedID].enemyShealth -= gun.damage;
        AudioManager.instance.PlaySFX("shot_01");
        BattleSystem.instance.GetDamageAnimation(AttackedID);
        BattleSystem.instance.Invoke("EnemyTurn", 2.5f);
    }
}
