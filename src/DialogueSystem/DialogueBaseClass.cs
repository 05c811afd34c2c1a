/*
 * Provides a coroutine that reveals a string in a UI Text one character at a time and plays a
 * voice sound for each character.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace DialogueSystem
{
    public class DialogueBaseClass : MonoBehaviour
    {
        public bool finished = false;
        protected IEnumerator WriteText(string input, Text textholder, float delay, string voice_sound)
        {
            textholder.text = "";

            for (int i = 0; i < input.Length; i++)
            {
                textholder.text += input[i];

                AudioManager.instance.PlaySFX(voice_sound);
                yield return new WaitForSeconds(delay);
            }
            // This is set only after the loop ends. An empty input sets it at once.
            finished = true;
        }
    }
}
