/*
 * Checks that a save slot brings the game back as it was. SaveMenu adds the save objects to a
 * built GameScene. Play changes position, health, stats, skills, krons, items and, for skill 0,
 * the gun. State joins all of that into one string, and each test compares the string taken at
 * save time with the one after a load. The first test saves and loads slot 0 directly. The second
 * saves through a save point's list, then restarts the scene with the files kept and loads each
 * slot in turn.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Issue 7 / J18: save slots through Main_menu_manager and SaveManager.
public class SaveTests : TestBase
{
    // What the scene adds for saving: the save manager with every item asset (and a gun), the skill tree with two
    // skills (the second raises max health by 5 again on every load), the quest window, and the pause menu with
    // its save list, opened by the interaction controller's save button.
    internal static Main_menu_manager SaveMenu(GameScene s)
    {
        var tree = Make<SkillTreeManager>("SkillTree");
        // Both skills raise MaxHealth by 5, and only skill 1 has UnlockEveryLoad set, so only
        // skill 1 can re-apply its effect when a game is loaded.
        for (int i = 0; i < 2; i++)
        {
            var skill = Make<SkillSC>("Skill" + i, tree.transform);
            skill.gameObject.AddComponent<Image>();
            (skill.UnlockEveryLoad, skill.skillType, skill.skillEffect) = (i == 1, new[] { SkillTreeManager.SkillType.MaxHealth }, new[] { 5f });
            tree.skills.Add(skill);
        }
        var gun = ScriptableObject.CreateInstance<Gun_Item>();
        gun.name = "Pistol";
        // The gun is the fourth entry, index 3, which is the index Play casts back to Gun_Item.
        Make<SaveManager>("SaveManager").all_items.AddRange(new Item[] { s.soda, s.armor, s.weapon, gun });
        Make<QuestManager>("Quests").QuestWindow = new GameObject("QuestWindow");
        var menu = Make<Main_menu_manager>("PauseMenu", null, false);
        menu.SavesList = new GameObject("SavesList");
        menu.SavesList.transform.SetParent(menu.transform);
        menu.scroll_list_saves = new GameObject("Scroll");
        menu.scroll_list_saves.transform.SetParent(menu.SavesList.transform);
        // Each slot instance gets Text children named sfn, info and time, the names Shown looks
        // up.
        menu.save_prefab = new GameObject("Slot", typeof(Button));
        foreach (var n in new[] { "sfn", "info", "time" }) Make<Text>(n, menu.save_prefab.transform);
        menu.new_save_file_button = new GameObject("NewSave", typeof(Button));
        menu.LoadingScreen = new GameObject("Loading");
        menu.LoadingScreen.SetActive(false);
        menu.loadingText = Make<Text>("LoadingText", menu.LoadingScreen.transform);
        menu.loadingTextpercent = Make<Text>("Percent", menu.LoadingScreen.transform);
        menu.LoadingSlider = Make<Slider>("Bar", menu.LoadingScreen.transform);
        Make<Pause_Menu>("Pause").PauseMenu = menu.gameObject;
        // The listeners run in the order added, so SavesList is shown before
        // GetSaveFilesList(true) fills it.
        var button = s.interaction.SaveButton = Make<Button>("SaveButton");
        button.onClick.AddListener(() => menu.SavesList.SetActive(true));
        button.onClick.AddListener(() => menu.GetSaveFilesList(true));
        return menu;
    }

    /// <summary>
    /// Transform.Find returns null for a missing child, so a slot without that part throws here.
    /// </summary>
    static string Shown(Transform slot, string part) => slot.Find(part).GetComponent<Text>().text;

    /// <summary>
    /// Children are listed in sibling order, and instantiated copies carry Unity's "(Clone)"
    /// suffix.
    /// </summary>
    static string[] Names(Transform list) => list.Cast<Transform>().Select(t => t.gameObject.name).ToArray();

    // Everything a slot holds: the hero's numbers, skills, position, krons, equipment and items.
    static string State(GameScene s) => string.Join(" ", typeof(HeroStats).GetFields().Select(f => f.GetValue(s.hero))
        .Concat(SkillTreeManager.instance.skills.Select(k => (object)k.Unlocked))
        .Concat(new object[] { s.player.transform.position, s.kronsText.text, s.inventory.armorEQ, s.inventory.weaponEQ, s.inventory.gunEQ })
        .Concat(s.inventory.pickeditems));

    // Playing on: moved, hurt, each stat that a skill raises raised, skill n unlocked, krons and a soda got,
    // and with skill 0 the gun equipped.
    static void Play(GameScene s, int n)
    {
        s.player.transform.position += new Vector3(1, 2);
        s.hero.heroSperhealth -= 3;
        // Every SkillType value goes through SkillEffect with 1.5, so each stat a skill can raise
        // changes before saving.
        foreach (SkillTreeManager.SkillType type in System.Enum.GetValues(typeof(SkillTreeManager.SkillType)))
            SkillTreeManager.instance.SkillEffect(type, 1.5f);
        SkillTreeManager.instance.skills[n].Unlocked = true;
        s.inventory.AddMoney(40);
        s.inventory.pickeditems.Add(s.soda);
        // Only the n == 0 round equips the gun, so the two slots of the second test differ in
        // gunEQ as well.
        if (n == 0) s.inventory.gunEQ = (Gun_Item)SaveManager.instance.all_items[3];
    }

    [Fact]
    public void SaveGame_LoadGame_BringTheStateBack_SkillsStatsCountedOnce()
    {
        var s = GameScene.Build();
        var menu = SaveMenu(s);
        Host.Frame();
        Play(s, 1);
        menu.SaveGame(0);
        var saved = State(s);

        // Playing again after the save makes the load have something to undo, and skill 1 is
        // already unlocked when loading.
        Play(s, 1);
        // If skill 1's UnlockEveryLoad effect were added on top of the restored max health, the
        // stats in State would be 5 higher than saved.
        menu.LoadGame(0);
        Assert.Equal(saved, State(s));
        NoErrors();
    }

    [Fact]
    public void SaveList_AtASavePoint_SavesTheNextSlotAndResumes_ANewStartLoadsEachSlot()
    {
        GameScene s = null;
        Main_menu_manager menu = null;
        SavePoint point = null;
        // Each start sets the SceneLoaded callback before loading scene 2, so the scene, save menu
        // and save point at (-2, -2) are rebuilt for the new scene.
        void NewStart()
        {
            Host.SceneLoaded = i => { s = GameScene.Build(); menu = SaveMenu(s); point = InteractionTests.Thing<SavePoint>("SavePoint", new Vector3(-2, -2)); };
            SceneManager.LoadScene(2);
            Host.Run(0.04f);
        }
        NewStart();
        var list = menu.scroll_list_saves.transform;
        var states = new string[2];
        Play(s, 1);
        InteractionTests.InteractWith(s, point);
        // With no save files yet, the list holds only the new-save button.
        Assert.Equal(new[] { "NewSave(Clone)" }, Names(list));
        Assert.True(s.interaction.GameOnPause && Time.timeScale == 0);
        // Clicking new save stores the game and resumes: the list is hidden, the game is unpaused
        // and timeScale is back to 1.
        list.GetChild(0).GetComponent<Button>().onClick.Invoke();
        states[0] = State(s);
        Assert.False(menu.SavesList.activeSelf || s.interaction.GameOnPause);
        Assert.Equal(1, Time.timeScale);
        Host.Frame();

        Play(s, 0);
        InteractionTests.InteractWith(s, point);
        Host.Press("PauseMenu"); // leaves the list without saving
        Host.Frame();
        InteractionTests.InteractWith(s, point);
        // The saved slot is listed before the new-save button, so index 1 is the new-save button
        // here.
        Assert.Equal(new[] { "Slot(Clone)", "NewSave(Clone)" }, Names(list));
        // Clicking new save again writes a second file, and it is listed second as save_file_2.
        list.GetChild(1).GetComponent<Button>().onClick.Invoke();
        states[1] = State(s);
        Host.Frame();
        InteractionTests.InteractWith(s, point);
        Assert.Equal(new[] { "2, 12/21", "2, 9/22" }, list.Cast<Transform>().Take(2).Select(t => Shown(t, "info")));
        Assert.Equal("save_file_2", Shown(list.GetChild(1), "sfn"));
        // The time text is two digits, dot, two digits, dot, four digits, then hours and minutes.
        Assert.Matches(@"^\d\d\.\d\d\.\d{4} \d\d:\d\d$", Shown(list.GetChild(1), "time"));

        for (int i = 0; i < 2; i++)
        {
            // Save files survive the reset, so the fresh start lists both slots.
            Host.Reset(keepFiles: true);
            NewStart();
            Pause_Menu.instance.PauseGame();
            // Here the list is filled with false instead of the save button's true, and clicking
            // slot i loads it.
            menu.GetSaveFilesList(false);
            menu.scroll_list_saves.transform.GetChild(i).GetComponent<Button>().onClick.Invoke();
            // The 0.1 seconds let the load finish before State is read.
            Host.Run(0.1f);
            Assert.Equal(states[i], State(s));
        }
        NoErrors();
    }
}
