/*
 * Raises OnTrueEvent when a Box-tagged collider enters this trigger and OnFalseEvent when one
 * leaves. No count of boxes inside is kept, so each enter and exit raises its own event.
 */
using UnityEngine;
using UnityEngine.Events;

public class FromHackBoxLoader : MonoBehaviour
{
    public UnityEvent OnTrueEvent;
    public UnityEvent OnFalseEvent;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Box"))
        {
            Debug.Log("BoxEntered");
            TurnOn(true);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Box"))
        {
            Debug.Log("BoxExited");
            TurnOn(false);
        }
    }
    private void TurnOn(bool on)
    {
        if (on == true)
        {
            OnTrueEvent.Invoke();
        }
        else
        {
            OnFalseEvent.Invoke();
        }
    }
}
