using UnityEngine;
using UnityEngine.UI;

public class ControllerStickerZone : MonoBehaviour
{
    public Image sprite;
    private void Reset()
    {
        sprite = GetComponent<Image>();
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only objects tagged GameController dim the zone, and only their leaving turns it white
        // again.
        if (collision.gameObject.CompareTag("GameController"))
        {
            sprite.color = new Color32(155, 155, 155, 255);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("GameController"))
        {
            sprite.color = new Color32(255, 255, 255, 255);
        }
    }
}
