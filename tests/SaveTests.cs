using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Issue 7 / J18: save slots through Main_menu_manager and SaveManager.
public class SaveTests : TestBase
{
    // What the scene adds for saving: the save manager with every item asset, the skill tree, the quest
    // window, and the pause menu with its save list, opened by the interaction controller's save button.
    internal static Main_menu_manager SaveMenu(GameScene s)
    {
        Make<SkillTreeManager>("SkillTree");
        Make<SaveManager>("SaveManager").all_items.AddRange(new Item[] { s.soda, s.armor, s.weapon });
        Make<QuestManager>("Quests").QuestWindow = new GameObject("QuestWindow");
        var menu = Make<Main_menu_manager>("PauseMenu", null, false);
        menu.SavesList = new GameObject("SavesList");
        menu.SavesList.transform.SetParent(menu.transform);
        menu.scroll_list_saves = new GameObject("Scroll");
        menu.scroll_list_saves.transform.SetParent(menu.SavesList.transform);
        menu.save_prefab = new GameObject("Slot", typeof(Button));
        foreach (var n in new[] { "sfn", "info", "time" }) Make<Text>(n, menu.save_prefab.transform);
        menu.new_save_file_button = new GameObject("NewSave", typeof(Button));
        menu.LoadingScreen = new GameObject("Loading");
        menu.LoadingScreen.SetActive(false);
        menu.loadingText = Make<Text>("LoadingText", menu.LoadingScreen.transform);
        menu.loadingTextpercent = Make<Text>("Percent", menu.LoadingScreen.transform);
        menu.LoadingSlider = Make<Slider>("Bar", menu.LoadingScreen.transform);
        Make<Pause_Menu>("Pause").PauseMenu = menu.gameObject;
        var button = s.interaction.SaveButton = Make<Button>("SaveButton");
        button.onClick.AddListener(() => menu.SavesList.SetActive(true));
        button.onClick.AddListener(() => menu.GetSaveFilesList(true));
        return menu;
    }

    static string Shown(Transform slot, string part) => slot.Find(part).GetComponent<Text>().text;

    static void AssertSaved(GameScene s)
    {
        Assert.Equal(new Vector3(1, 2), s.player.transform.position);
        Assert.Equal(7, s.hero.heroSperhealth);
        Assert.Equal(40, s.inventory.krons);
        Assert.Equal("40K", s.kronsText.text);
        Assert.Equal(new[] { "Soda", "Stick" }, s.inventory.pickeditems.Select(i => i.name));
    }

    [Fact]
    public void SaveGame_LoadGameAndAdvancedLoadGame_BringTheStateBack()
    {
        GameScene s = null;
        Main_menu_manager menu = null;
        int loaded = -1;
        Host.SceneLoaded = i => { loaded = i; s = GameScene.Build(); menu = SaveMenu(s); };
        SceneManager.LoadScene(2);
        Host.Run(0.04f);
        var inv = s.inventory;
        s.player.transform.position = new Vector3(1, 2);
        s.hero.heroSperhealth = 7;
        inv.AddMoney(40);
        inv.pickeditems.AddRange(new Item[] { s.soda, s.weapon });
        menu.SaveGame(0);

        s.player.transform.position = Vector3.zero;
        s.hero.heroSperhealth = 20;
        inv.AddMoney(-15);
        inv.pickeditems.RemoveAt(0);
        menu.LoadGame(0);
        AssertSaved(s);

        var old = s;
        loaded = -1;
        menu.AdvancedLoadGame(0);
        Host.Run(0.1f);
        Assert.Equal(2, loaded);
        Assert.NotSame(old, s);
        AssertSaved(s);
        NoErrors();
    }

    [Fact]
    public void SaveList_NewSaveButtonWritesSlot0_ThenTheSlotIsListed()
    {
        var s = InteractionTests.Scene();
        var menu = SaveMenu(s);
        var list = menu.scroll_list_saves.transform;
        Host.Frame();
        Pause_Menu.instance.PauseGame();
        s.interaction.SaveButton.onClick.Invoke();
        Assert.Equal(new[] { "NewSave(Clone)" }, list.Cast<Transform>().Select(t => t.gameObject.name));
        list.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(File.Exists(Application.persistentDataPath + "/SaveTest0.sxsdat"));
        Assert.False(menu.SavesList.activeSelf);
        Host.Frame();

        s.hero.heroSperhealth = 9;
        s.interaction.SaveButton.onClick.Invoke();
        Assert.Equal(new[] { "Slot(Clone)", "NewSave(Clone)" }, list.Cast<Transform>().Select(t => t.gameObject.name));
        var slot = list.GetChild(0);
        Assert.Equal("save_file_1", Shown(slot, "sfn"));
        Assert.Equal("0, 15/20", Shown(slot, "info"));
        Assert.Matches(@"^\d\d\.\d\d\.\d{4} \d\d:\d\d$", Shown(slot, "time"));
        NoErrors();
    }
}
