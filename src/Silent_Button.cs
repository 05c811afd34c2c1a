/*
 * Interactable that runs the base interaction, then invokes its custom event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class Silent_Button : Interaction_Script
{
    public override void Interact()
    {
        base.Interact();
        customEvent.Invoke();
    }
}
