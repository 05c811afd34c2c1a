/*
 * A single dialogue line: enabling it types its localized text and shows or hides the portrait.
 * Skip fills in the text at once. Accept, once typing is finished, enables the next line, or at
 * the end of the chain calls DialogueShow(false) on the battle system. A language change
 * re-translates input from key.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.InputSystem;

namespace DialogueSystem
{
    public class DialogueLine : DialogueBaseClass
    {
        public UnityEvent EndLineEvent;
        Text textHolder;

        // Contains the info to be printed in Dialogue.
        public string input;
        /// <summary>
        /// Holds the translation key. Init copies the inspector value of input into it, and from
        /// then on input holds the translated string.
        /// </summary>
        public string key;
        [SerializeField] private string voice_sound_key;

        [SerializeField] private Sprite CharaSprite;
        [SerializeField] private Image imageHolder;

        public GameObject NextDiologue;
        // Tiny delay between character.
        [SerializeField] private float delay = 0.1f;

        IEnumerator lineAppear;

        [SerializeField] protected bool CharaSpeak;

        public SXSNewControls inputActions;

        private void OnDestroy()
        {
            Localization_Manager.OnLanguageChange -= OnLanguageChange;
        }

        private void OnLanguageChange()
        {
            Localize();
        }

        private void Init()
        {
            key = input;
        }

        /// <summary>
        /// Passing a key replaces the stored one. Either way, input is re-fetched from key, so a
        /// later language change keeps using the new key.
        /// </summary>
        public void Localize(string newKey = null)
        {
            if (newKey != null)
            {
                key = newKey;
            }
            input = Localization_Manager.GetTranslate(key, -1);
        }

        public void ChangeInput(string str)
        {
            input = str;
        }

        public void ChangeNextDialogue(GameObject gameObject)
        {
            NextDiologue = gameObject;
        }

        private void Awake()
        {
            // Init must run before Localize, because Localize reads key.
            Init();
            Debug.Log("localized" + gameObject.name);
            Localize();
            Localization_Manager.OnLanguageChange += OnLanguageChange;
            textHolder = GetComponent<Text>();
            textHolder.text = "";
            imageHolder.sprite = CharaSprite;
            imageHolder.preserveAspect = true;

            inputActions = new SXSNewControls();
            // The action map is enabled only between OnEnable and OnDisable, so these handlers
            // fire only for the active line.
            inputActions.MainActionMap.Accept.started += ctx => GoToNextDialogue();
            inputActions.MainActionMap.SkipDialogue.started += ctx => WriteAllTextInstant();
        }
        private void OnEnable()
        {
            inputActions.MainActionMap.Enable();
            finished = false;
            textHolder.text = "";
            
            if (CharaSpeak)
            {
                imageHolder.gameObject.transform.parent.gameObject.SetActive(true);
                imageHolder.gameObject.SetActive(true);
                imageHolder.sprite = CharaSprite;
                imageHolder.preserveAspect = true;
            } else
            {
                imageHolder.gameObject.transform.parent.gameObject.SetActive(false);
                imageHolder.gameObject.SetActive(false);
            }


            // The coroutine is kept so that OnDisable and WriteAllTextInstant can stop this exact
            // run.
            lineAppear = WriteText(input, textHolder, delay, voice_sound_key);
            StartCoroutine(lineAppear);

        }

        public void OnDisable()
        {
            inputActions.MainActionMap.Disable();
            finished = true;

            StopCoroutine(lineAppear);
            // The whole line stays visible after disabling, even if typing was cut short.
            textHolder.text = input;


        }

        public void GoToNextDialogue()
        {
            // Input is ignored until the text is fully shown and while the game is paused.
            if (finished && !InteractionController.instance.GameOnPause)
            {
                if (NextDiologue != null)
                {
                    NextDiologue.SetActive(true);
                    gameObject.SetActive(false);
                }
                else
                {
                    // With no next line, this is the end of the chain. Outside battle the player
                    // is freed and this line hides; in battle it stays active.
                    BattleSystem.instance.DialogueShow(false);
                    if (!InteractionController.instance.InBattle)
                    {
                        InteractionController.instance.PIsBusy = false;
                        gameObject.SetActive(false);
                    }
                }
                // This is invoked after either branch, even when this object has just been
                // deactivated.
                EndLineEvent.Invoke();
            }
        }
        void WriteAllTextInstant()
        {
            // Skip acts only while the text is still incomplete; otherwise it does nothing.
            if (textHolder.text != input)
            {
                StopCoroutine(lineAppear);
                textHolder.text = input;
                finished = true;
            }
        }
    }
}
