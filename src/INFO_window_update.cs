/*
 * Opens the info window for the current battle method. It does nothing when MethodID is 0.
 * Otherwise it shows itself, refreshes both health displays, hides the dialogue box, focuses the
 * first interactable enemy box, and hides the hero panel for methods 2 and 3.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class INFO_window_update : MonoBehaviour
{
	public void Onnn()
	{
		if(BattleSystem.instance.MethodID ==0)
		{
			return;
		}
		gameObject.SetActive(true);

		BattleSystem.instance.UpdateOurHealth();
		BattleSystem.instance.UpdateTheirHealth();
        BattleSystem.instance.DeltaDialogue1init.gameObject.SetActive(false);
        BattleSystem.instance.DeltaDialogue1init.transform.parent.gameObject.SetActive(false);

        // Only the first three slots are scanned. If none is interactable, the selection is left
        // unchanged.
        for (int b = 0; b < 3; b++)
		{
			if(BattleSystem.instance.EnemyInfoButtons[b].interactable == true)
			{
				EventSystem.current.SetSelectedGameObject(BattleSystem.instance.EnemyInfoBoxe[b]);
				
				break;
			}
		}
		if(BattleSystem.instance.MethodID == 2 || BattleSystem.instance.MethodID == 3)
		{
			BattleSystem.instance.SashleyInfoBoxe[0].transform.parent.gameObject.SetActive(false);
		}
		else
		{
			BattleSystem.instance.SashleyInfoBoxe[0].transform.parent.gameObject.SetActive(true);
		}
    }
}
