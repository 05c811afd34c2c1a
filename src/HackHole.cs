/*
 * A Box-tagged collider that enters while no fragment is moving fills the hole, and both the box
 * and the hole are deactivated.
 */
using UnityEngine;

public class HackHole : MonoBehaviour
{
    public HackGameManager hackGameManager;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Box") && hackGameManager.FragmentInMove == false)
        {
            Debug.Log("BoxEntered");
            collision.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }
    }
}
