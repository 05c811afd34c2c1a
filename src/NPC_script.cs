/*
 * Interactable that, unless CanInteractQ blocks it, shows the dialogue frame and activates the
 * current dialogue object, which ChangeDialogue can swap at runtime.
 */
using UnityEngine;

public class NPC_script : Interaction_Script
{
    public void ChangeDialogue(GameObject gameObject)
    {
        dialogue = gameObject;
    }


    public override void Interact()
    {
        if (CanInteractQ())
        {
            return;
        }


        BattleSystem.instance.DialogueShow(true);
        dialogue.SetActive(true);
    }
}
