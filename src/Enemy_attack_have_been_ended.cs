/*
 * Ends the enemy turn: it asks BattleSystem to close its pieces, hides this object, logs its name,
 * and calls SetSafe(true).
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Enemy_attack_have_been_ended : MonoBehaviour
{
    public string aaaa;
    public void EnemyTurnEnded()
	{
        BattleSystem.instance.CloseThem();
        gameObject.SetActive(false);
        Debug.Log(gameObject.name);
        BattleSystem.instance.SetSafe(true);
	}
}
