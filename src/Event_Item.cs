/*
 * Item asset that, when used, first invokes the UnityEvent wired in the inspector and then runs
 * the base Item use.
 */
using UnityEngine;

using UnityEngine.Events;

[CreateAssetMenu(fileName ="New Event Item", menuName ="ScriptableObjects/event_item")]
public class Event_Item : Item
{
    public UnityEvent customEvent;

    public override void UseIt()
    {
        customEvent.Invoke();
        base.UseIt();
    }
}
