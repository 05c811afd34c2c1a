/*
 * Checks that a language change retranslates LocalizeText labels, item names and dialogue lines at
 * once and leaves an unknown key as written. It also checks that a plain sentence passed to the
 * universal dialogue is kept as it is, and that the choice survives a reset that keeps saved
 * files.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 4 / J6: texts, dialogue lines and items follow the language; the choice outlasts a restart.
public class LocalizationTests : TestBase
{
    /// <summary>
    /// The label starts with its key as its text, which LocalizeText then replaces with the
    /// translation.
    /// </summary>
    static Text Label(string key)
    {
        var t = Make<Text>(key);
        t.text = key;
        t.gameObject.AddComponent<LocalizeText>();
        return t;
    }

    [Fact]
    public void LanguageChange_RetranslatesTextsLinesAndItems_AndIsKept()
    {
        const string plain = "You can't take more items. Your inventory is full.";
        var s = InteractionTests.Scene();
        var claws = Label("BATTLETEXT_CLAWS");
        var unknown = Label("NO_SUCH_KEY");
        var pistol = ScriptableObject.CreateInstance<Gun_Item>();
        pistol.item_name_key = "BATTLETEXT_PISTOL";
        s.inventory.PickUp(pistol);
        // One frame lets the new components translate before the first check.
        Host.Frame();
        s.npcLine1.input = "BATTLETEXT_JAWS"; // the key, as the inspector holds it
        InteractionTests.InteractWith(s, s.npc);
        Host.Press("SkipDialogue");
        Assert.Equal(new[] { "Claws", "NO_SUCH_KEY", "Pistol", "Jaws" },
            new[] { claws.text, unknown.text, pistol.item_name, s.npcLine1.GetComponent<Text>().text });

        s.localization.ChangeLanguage(1);
        Assert.Equal(new[] { "Когти", "NO_SUCH_KEY", "Пистолет" }, new[] { claws.text, unknown.text, pistol.item_name });
        Assert.Equal("Челюсти", s.npcLine1.input);
        s.interaction.ChangeUndShowUniversalDialogue(plain);
        Assert.Equal(plain, s.universalLine.input);

        // A reset that keeps files stands for a restart: after one frame the new label comes up in
        // the saved language.
        Host.Reset(keepFiles: true);
        var again = Label("BATTLETEXT_CLAWS");
        Host.Frame();
        Assert.Equal("Когти", again.text);
        NoErrors();
    }
}
