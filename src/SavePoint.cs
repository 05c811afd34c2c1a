/*
 * A save point that, when used, pauses the game and triggers the save action; Reset marks it as
 * already checked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SavePoint : Interaction_Script
{
    protected override void Reset()
    {
        WasCheckedFirst = true;
    }

    void Start()
    {
        
    }

    public override void Interact()
    {
        base.Interact();
        Pause_Menu.instance.PauseGame();
        InteractionController.instance.InvokeSaveButton();
    }

    void Update()
    {
    }
}
