/*
 * Item asset that reports its damage through ReturnOrped and marks itself as a Pistol or a
 * Revolver through gunType.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Gun Item", menuName = "ScriptableObjects/gun_item")]
public class Gun_Item : Item
{
    public int damage;
    
    public override int ReturnOrped()
    {
        return damage;
    }

    public enum GunType { Pistol, Revolver }
    public GunType gunType;
}
