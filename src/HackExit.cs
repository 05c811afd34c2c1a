/*
 * Ends the hacking puzzle when the player reaches this exit while the wire dot at WireIn shows
 * exactly blue. It then hides the parent, clears the busy flag and deactivates the game manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class HackExit : MonoBehaviour
{
    public Transform WireIn;
    public HackGameManager HackGameManager;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        Collider2D WireDot2D = Physics2D.OverlapCircle(WireIn.position, .2f, HackGameManager.WiresLayer);
        if (collision.gameObject.CompareTag("Player") && 
            WireDot2D != null && 
            WireDot2D.GetComponent<Image>().color == Color.blue)
        {
            transform.parent.gameObject.SetActive(false);
            InteractionController.instance.PIsBusy = false;
            HackGameManager.gameObject.SetActive(false);
        }
    }
}
