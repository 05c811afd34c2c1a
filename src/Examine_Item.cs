using UnityEngine;

[CreateAssetMenu(fileName = "New Examine Item", menuName = "ScriptableObjects/examine_item")]
public class Examine_Item : Item
{
    /// <summary>
    /// Holds an Examine reference only. It has no overrides, so ReturnOrped gives 0.
    /// </summary>
    public Examine obj;
}
