/*
 * Tests of walking up to objects and interacting with them, and of typed dialogue lines. Each
 * builds the game scene and runs one frame, then moves the player so his detection point lies on a
 * target and presses interact. It then reads the inventory, the windows and the lines. EndDialogue
 * and Plays give a fixed way to finish a conversation and to count how often a sound played.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 5 / J4 interacting next to objects, J5 dialogue.
public class InteractionTests : TestBase
{
    const string FullLine = "You can't take more items. Your inventory is full.";

    // The game's scene, its Starts run.
    internal static GameScene Scene()
    {
        var s = GameScene.Build();
        Host.Frame();
        return s;
    }

    // Steps the player so that his detection point lies on the target, then presses interact.
    internal static void InteractWith(GameScene s, Component target)
    {
        s.player.transform.position += target.transform.position - s.interaction.detectionPoint.position;
        Host.Press("interact");
    }

    // Skips and accepts lines until the player is free again.
    internal static void EndDialogue(GameScene s)
    {
        // Each round presses skip to finish the typing and then accept to move on. Four rounds
        // bound a conversation, and the assert fails if the player is still busy after them.
        for (int i = 0; i < 4 && s.interaction.PIsBusy; i++) { Host.Press("SkipDialogue"); Host.Press("Accept"); }
        Assert.False(s.interaction.PIsBusy);
    }

    // How many times the AudioManager played this clip (each sound is a copy of its sound object).
    internal static int Plays(GameScene s, AudioClip clip) =>
        s.audio.transform.Cast<Transform>().Count(t => t.GetComponent<AudioSource>().clip == clip);

    // An object in the world on the interactable layer, with T on it.
    internal static T Thing<T>(string name, Vector3 at) where T : Component
    {
        var t = Make<T>(name);
        t.gameObject.layer = GameScene.InteractableLayer;
        t.gameObject.AddComponent<BoxCollider2D>();
        // The sprite is named closed so that a sprite swap can be checked by name.
        t.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "closed" };
        t.transform.position = at;
        return t;
    }

    LootBox Box(GameScene s, float y)
    {
        var box = Thing<LootBox>("LootBox", new Vector3(-2, y));
        box.theItem = s.soda;
        box.openedSprite = new Sprite { name = "opened" };
        box.TextBeforeItem = "A box. Something rattles inside.";
        box.TakingDialogue = s.universalBeforeItemLine.gameObject;
        return box;
    }

    [Fact]
    public void Interact_PickUpGoesIntoTheInventoryWithTheNewItemLineAndHides()
    {
        var s = Scene();
        InteractWith(s, s.pickup);
        Assert.Equal(new Item[] { s.soda }, s.inventory.pickeditems);
        Assert.True(s.newItemLine.gameObject.activeSelf);
        Assert.Equal("You got: Soda", s.newItemLine.input);
        Assert.False(s.pickup.gameObject.activeSelf);
        NoErrors();
    }

    // A busy player's interact is ignored; a loot box gives its item once, its new-item line's end closing
    // it again; with a full inventory it says so and gives nothing.
    [Fact]
    public void Interact_IgnoredWhileBusy_LootBoxGivesOnce_FullInventoryIsRefused()
    {
        var s = Scene();
        var ic = s.interaction;
        var items = s.inventory.pickeditems;
        InteractWith(s, s.npc);
        Assert.True(s.dialogueWindow.activeSelf && ic.PIsBusy);
        InteractWith(s, s.pickup);
        Assert.True(s.pickup.gameObject.activeSelf);
        Assert.Empty(items);
        EndDialogue(s);

        // The box's line now leads to the new-item line, and that line's end calls NewItemEvent.
        s.universalBeforeItemLine.NextDiologue = s.newItemLine.gameObject;
        s.newItemLine.EndLineEvent.AddListener(s.inventory.NewItemEvent);
        var box = Box(s, 0);
        var sprite = box.GetComponent<SpriteRenderer>();
        // A frame lets the new box start before it is used.
        Host.Frame();
        InteractWith(s, box);
        Assert.Equal("A box. Something rattles inside.", s.universalBeforeItemLine.input);
        // While its line shows, the box looks opened; ending the dialogue closes it again.
        Assert.Equal("opened", sprite.sprite.name);
        Assert.Single(items);
        EndDialogue(s);
        Assert.Equal("closed", sprite.sprite.name);
        // A second interact gives nothing and leaves the player free.
        InteractWith(s, box);
        Assert.Single(items);
        Assert.False(ic.PIsBusy);

        var full = Box(s, -2);
        Host.Frame();
        while (items.Count < 8) items.Add(s.armor);
        InteractWith(s, full);
        Assert.True(s.universalLine.gameObject.activeSelf);
        Assert.Equal(FullLine, s.universalLine.input);
        // Still 8, so the full box gave nothing.
        Assert.Equal(8, items.Count);
        NoErrors();
    }

    [Fact]
    public void Interact_SilentButtonExaminesAndClosesAgain()
    {
        var s = Scene();
        var ic = s.interaction;
        var look = ScriptableObject.CreateInstance<Examine>();
        look.ExamineSprite = new Sprite { name = "claw marks" };
        look.DescText = "BATTLETEXT_CLAWS";
        var marks = Thing<Silent_Button>("ClawMarks", new Vector3(-2, 0));
        marks.customEvent.AddListener(() => ic.ExamineItem(look));
        InteractWith(s, marks);
        Assert.True(marks.WasCheckedFirst);
        Assert.True(s.examineWindow.activeSelf && ic.PIsBusy);
        Assert.Equal(look.ExamineSprite, ic.examineImage.sprite);
        // The description key BATTLETEXT_CLAWS is shown as Claws.
        Assert.Equal("Claws", ic.examineText.text);
        // Interacting again closes the examine window and frees the player.
        InteractWith(s, marks);
        Assert.False(s.examineWindow.activeSelf || ic.PIsBusy);
        NoErrors();
    }

    [Fact]
    public void Dialogue_TypesWithVoice_SkipsAcceptsAndEnds()
    {
        var s = Scene();
        var voice = s.audio.sfx_dia_generic_01;
        int ended = 0;
        s.npcLine2.EndLineEvent.AddListener(() => ended++);
        var text = s.npcLine1.GetComponent<Text>();
        InteractWith(s, s.npc);
        // Typing shows one letter at once and two after 0.1 seconds, with the voice played once
        // for each letter so far.
        Assert.Equal("H", text.text);
        Host.Run(0.1f);
        Assert.Equal("Hi", text.text);
        Assert.Equal(2, Plays(s, voice));
        Host.Press("Accept"); // still typing
        Assert.True(s.npcLine1.gameObject.activeSelf);

        // Skip prints the whole line; only after that does Accept move on to the next line.
        Host.Press("SkipDialogue");
        Assert.Equal("Hi, Sashley!", text.text);
        Host.Press("Accept");
        Assert.False(s.npcLine1.gameObject.activeSelf);
        Assert.True(s.npcLine2.gameObject.activeSelf && s.interaction.PIsBusy);
        // The second line's EndLineEvent fires only when that line ends, and then exactly once.
        Assert.Equal(0, ended);

        Host.Press("SkipDialogue");
        Host.Press("Accept");
        Assert.False(s.npcLine2.gameObject.activeSelf || s.dialogueWindow.activeSelf || s.interaction.PIsBusy);
        Assert.Equal(1, ended);
        NoErrors();
    }
}
