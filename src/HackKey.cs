/*
 * Touching the key as the player hides both the key and its door; enabling the key again shows the
 * door again.
 */
using UnityEngine;

public class HackKey : MonoBehaviour
{
    [SerializeField]
    GameObject DoorToOpen;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.CompareTag("Player"))
        {
            DoorToOpen.SetActive(false);
            gameObject.SetActive(false);
        }
    }
    private void OnEnable()
    {
        DoorToOpen.SetActive(true);
    }
}
