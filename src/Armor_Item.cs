/*
 * Item asset whose ReturnOrped reports its armor value instead of the base zero.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Armor Item", menuName = "ScriptableObjects/armor_item")]
public class Armor_Item : Item
{
    public int armor;

    public override int ReturnOrped()
    {
        return armor;
    }
}
