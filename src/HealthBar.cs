/*
 * Tracks health out of 100 and mirrors each loss in a fill image, a text label and a hit sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public Image fillBar;
    public Text helthText;
    public int health = 100;
    public void LoseHealth(int value)
    {
        if (health <= 0){ return; }
        if (value < 0) { return; }
        health -= value;
        // Example: health 100 and LoseHealth(30) give 70 and a fillAmount of 0.7.
        fillBar.fillAmount = health / 100f;
        helthText.text = health.ToString() + "/ 100";
        if (health <= 0)
        {
            Debug.Log("You died...");
        }
        AudioManager.instance.PlaySFX("hitsound");
    }
}
