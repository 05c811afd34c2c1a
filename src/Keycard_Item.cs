/*
 * Keycard item asset whose ReturnOrped reports LVL instead of zero.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Keycard Item", menuName = "ScriptableObjects/keycard_item")]
public class Keycard_Item : Item
{
    public int LVL;

    public override int ReturnOrped()
    {
        return LVL;
    }
}
