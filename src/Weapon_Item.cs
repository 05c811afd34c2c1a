/*
 * Weapon item asset whose ReturnOrped reports its damage value instead of zero.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Weapon Item", menuName = "ScriptableObjects/weapon_item")]
public class Weapon_Item : Item
{
    public int damage;

    public override int ReturnOrped()
    {
        return damage;
    }
}
