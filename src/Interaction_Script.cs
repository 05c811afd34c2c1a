using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of every object the player can use. InteractionController calls TryToInteract on the
/// object in reach; subclasses override Interact.
/// </summary>
public class Interaction_Script : MonoBehaviour
{
    public bool WasCheckedFirst;
    public GameObject dialogue;
    public UnityEvent customEvent;

    public void TryToInteract()
    {
        Interact();
    }

    /// <summary>
    /// The step shared by all: from now on the object counts as checked.
    /// </summary>
    public virtual void Interact()
    {
        WasCheckedFirst = true;
    }

    /// <summary>
    /// True while the player may not interact now (busy or on pause); callers return then.
    /// </summary>
    protected bool CanInteractQ()
    {
        return InteractionController.instance.PIsBusy || InteractionController.instance.GameOnPause;
    }

    protected virtual void Reset()
    {
    }
}
