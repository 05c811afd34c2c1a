using UnityEngine;

public class PlayerAttackingByJaws : MonoBehaviour
{
    void OnEnable()
    {
        int AttackedID = BattleSystem.instance.attacked_enemy;
        BattleSystem.instance.enemiesUnits[AttackedID].enemyShealth -= BattleSystem.instance.SashleyUnits[0].heroSjawsattack;
        AudioManager.instance.PlaySFX("udar");
        BattleSystem.instance.GetDamageAnimation(AttackedID);
        // As after the claws, the enemy turn starts 2.5 s after the bite.
        BattleSystem.instance.Invoke("EnemyTurn", 2.5f);
    }
}
