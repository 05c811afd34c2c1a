/*
 * Replaces a UI Text's content with its translation, using the text first written in the component
 * as the lookup key. It translates again whenever Localization_Manager raises OnLanguageChange and
 * unsubscribes when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizeText : MonoBehaviour
{
    Text text;
    string key;


    void Start()
    {
        Localize();
        Localization_Manager.OnLanguageChange += OnLanguageChange;
    }

    private void OnDestroy()
    {
        Localization_Manager.OnLanguageChange -= OnLanguageChange;
    }

    void OnLanguageChange()
    {
        Localize();
    }

    void Init()
    {
        text = GetComponent<Text>();
        key = text.text;
    }

    public void Localize(string newKey = null)
    {
        // Initialising lazily lets outside code call Localize before Start has run. The key is
        // captured only once, so later calls keep using the original text rather than an already
        // translated one.
        if (text == null)
            Init();

        if(newKey != null)
        {
            key = newKey;
        }


        text.text = Localization_Manager.GetTranslate(key);
    }
}
