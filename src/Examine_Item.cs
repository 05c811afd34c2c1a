using UnityEngine;

[CreateAssetMenu(fileName = "New Examine Item", menuName = "ScriptableObjects/examine_item")]
public class Examine_Item : Item
{
    /// <summary>
    /// Holds an Examine reference; ReturnOrped is not overridden, so it gives 0.
    /// </summary>
    public Examine obj;

    /// <summary>
    /// Shows obj in the examine window, or closes the window if it is open.
    /// </summary>
    public override void UseIt()
    {
        InteractionController.instance.ExamineItem(obj);
    }
}
