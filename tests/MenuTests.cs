/*
 * Tests Main_menu_manager by rebuilding its canvas in code with BuildMenu, then driving the
 * sliders, dropdown and toggle through their onValueChanged listeners as a user would. For
 * settings, values are set, the host is reset with files kept, and a fresh menu is built to show
 * that they come back. Other tests load a scene behind the loading screen and fill the save list
 * from files in persistentDataPath. The fields keep the last built controls so asserts can reach
 * them after BuildMenu.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J17 Menus: Main_menu_manager's settings, scene loads, exit and the save list.
public class MenuTests : TestBase
{
    /// <summary>
    /// Index i selects the slider, the VolumeTXT field and the Change…Volume method by name through
    /// reflection, and gives the mixer parameter name checked later.
    /// </summary>
    static readonly string[] Volumes = { "Master", "UI", "Dialog", "Effect", "Music", "Ambient" };

    Main_menu_manager menu;
    GameObject loadingScreen;
    Slider[] volume = new Slider[6];
    Slider appu;
    Dropdown resolution;
    Toggle fullScreen;
    AudioMixer mixer = new AudioMixer();
    PixelPerfectCamera pixelCamera;

    // The menu canvas as the scene holds it: sliders wired to their Change methods, each label two levels
    // under its slider; Awake runs when the canvas turns active.
    void BuildMenu()
    {
        menu = Make<Main_menu_manager>("menu", null, false);
        menu.SavesList = new GameObject("saves");
        menu.scroll_list_saves = Make<Image>("list", menu.SavesList.transform).gameObject;
        loadingScreen = menu.LoadingScreen = new GameObject("loading");
        loadingScreen.SetActive(false);
        menu.loadingText = Make<Text>("loading text", loadingScreen.transform);
        menu.loadingTextpercent = Make<Text>("percent", loadingScreen.transform);
        menu.LoadingSlider = Make<Slider>("bar", loadingScreen.transform);
        menu.AudioMixerGroup = new AudioMixerGroup { audioMixer = mixer };
        for (int i = 0; i < 6; i++)
        {
            var slider = volume[i] = Make<Slider>(Volumes[i]);
            slider.maxValue = 100;
            // SetValueWithoutNotify starts each slider at 100 without calling a Change method, so
            // only values that are set or restored reach the mixer.
            slider.SetValueWithoutNotify(100);
            var label = Make<Text>("value", Make<Image>("handle", slider.transform).transform);
            typeof(Main_menu_manager).GetField(i == 0 ? "MasteVolumeTXT" : Volumes[i] + "VolumeTXT").SetValue(menu, label);
            var change = typeof(Main_menu_manager).GetMethod("Change" + Volumes[i] + "Volume");
            // The listener calls the Change method through reflection, passing the new value as
            // its single argument.
            slider.onValueChanged.AddListener(v => change.Invoke(menu, new object[] { v }));
        }
        pixelCamera = menu.pixelCamera = Make<PixelPerfectCamera>("camera");
        appu = menu.sliderAPPU = Make<Slider>("appu");
        appu.minValue = 1; appu.maxValue = 6; appu.wholeNumbers = true;
        appu.onValueChanged.AddListener(_ => menu.ChangeAssetsPPU());
        menu.textAPPU = Make<Text>("appu value", appu.transform);
        resolution = menu.ScreenResolutionFactorDropdown = Make<Dropdown>("resolution");
        foreach (var o in new[] { "800x600", "1600x1200", "2400x1800" }) resolution.options.Add(new Dropdown.OptionData(o));
        resolution.onValueChanged.AddListener(menu.ScreenResolutionFactorChange);
        fullScreen = menu.FullScreenToggleButton = Make<Toggle>("full screen");
        fullScreen.onValueChanged.AddListener(menu.FullScreenChange);
        menu.gameObject.SetActive(true);
    }

    [Fact]
    public void Settings_AreSavedAndRestoredAtTheNextStart()
    {
        // A Linux player on a 1920x1080 display fixes the platform and screen size that the
        // resolution and full-screen results below depend on.
        Application.platform = RuntimePlatform.LinuxPlayer;
        Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
        BuildMenu();
        // Volumes become 20, 30, 40, 50, 60 and 70.
        for (int i = 0; i < 6; i++) volume[i].value = 10 * i + 20;
        appu.value = 3;
        // Option 1 applies 1600x1200 windowed at once.
        resolution.value = 1;
        Assert.Equal((1600, 1200, false), (Screen.width, Screen.height, Screen.fullScreen));
        fullScreen.isOn = true;

        Host.Reset(keepFiles: true);
        // Setting 800x600 first shows that the later size comes from restored settings.
        Screen.SetResolution(800, 600, false);
        // A fresh mixer means the volumes read below can only come from saved settings.
        mixer = new AudioMixer();
        BuildMenu();

        for (int i = 0; i < 6; i++)
        {
            Assert.True(mixer.GetFloat(Volumes[i] + "Volume", out float db));
            // The expected decibels are -80 + 0.8 × value: 20 gives -64, 70 gives -24, and 100
            // would give 0.
            Assert.Equal(-80 + 0.8f * (10 * i + 20), db, 3);
            Assert.Equal(10 * i + 20, volume[i].value);
            Assert.Equal((10 * i + 20).ToString(), volume[i].GetComponentInChildren<Text>().text);
        }
        Assert.Equal((3, 3f, "3"), (pixelCamera.assetsPPU, appu.value, menu.textAPPU.text));
        Assert.Equal(1, resolution.value);
        Assert.True(fullScreen.isOn);
        // Full screen restored on the 1920x1080 display gives 1440x1080, the 4:3 size at full
        // height.
        Assert.Equal((1440, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        fullScreen.isOn = false; // the restored factor 2 sizes the window
        Assert.Equal((1600, 1200, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void NewGame_LoadsItsSceneBehindTheLoadingScreen()
    {
        BuildMenu();
        ButtonTo(menu.StartNewGame).onClick.Invoke();
        Assert.True(loadingScreen.activeSelf);
        Assert.Equal("Loading...", menu.loadingText.text);
        // One frame is enough for the load to finish: scene 1 is active and the bar and percent
        // read full.
        Host.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal((1f, "100%"), (menu.LoadingSlider.value, menu.loadingTextpercent.text));
    }

    // Save slots written as SaveManager writes them; slot 3 is missing, so slot 4 is not listed.
    [Fact]
    public void SaveList_ListsSlotsUpToTheFirstGap_WithExplicitNavigation()
    {
        Make<EventSystem>("events");
        Make<SaveManager>("save manager");
        BuildMenu();
        var slot = new GameObject("slot", typeof(Button));
        foreach (var part in new[] { "sfn", "info", "time" }) Make<Text>(part, slot.transform);
        menu.save_prefab = slot;
        menu.new_save_file_button = new GameObject("new save", typeof(Button));
        var list = menu.scroll_list_saves.transform;

        // With no save files and no new-save entry requested, the list stays empty.
        menu.GetSaveFilesList(false);
        Assert.Equal(0, list.childCount);

        // The files use the same key=value lines for scene, hp, maxhp and time in each slot.
        foreach (int i in new[] { 0, 1, 2, 4 })
            File.WriteAllLines(Application.persistentDataPath + "/SaveTest" + i + ".sxsdat",
                new[] { "scene=" + (i + 1), "hp=" + (10 * i + 5), "maxhp=100", "time=0" + i + ".01.2025 10:00" });
        menu.GetSaveFilesList(false);
        Assert.Equal(3, list.childCount);
        // Each entry links up and down to its neighbours; the first has no up link and the last
        // has no down link.
        AssertLinks(list, (-1, 1), (0, 2), (1, -1));
        // The first entry becomes the selected object of the EventSystem.
        Assert.Same(list.GetChild(0).gameObject, EventSystem.current.currentSelectedGameObject);

        // A frame lets the cleared entries go before the list is rebuilt, so the count below holds
        // only new children.
        menu.ClearSaves();
        Host.Frame();
        // Passing true adds the new-save entry last and links it into the chain below slot 2.
        menu.GetSaveFilesList(true);
        Assert.Equal(4, list.childCount);
        Assert.StartsWith("new save", list.GetChild(3).name);
        AssertLinks(list, (-1, 1), (0, 2), (1, 3), (2, -1));
    }

    // Each child's explicit up and down links, as child indexes (-1: none).
    static void AssertLinks(Transform list, params (int up, int down)[] links)
    {
        for (int i = 0; i < links.Length; i++)
        {
            var nav = list.GetChild(i).GetComponent<Button>().navigation;
            Assert.Equal(Navigation.Mode.Explicit, nav.mode);
            // An absent link must be null; the null-conditional lets an empty selectOnUp or
            // selectOnDown be compared without throwing.
            Assert.Equal(links[i].up < 0 ? null : list.GetChild(links[i].up).gameObject, nav.selectOnUp?.gameObject);
            Assert.Equal(links[i].down < 0 ? null : list.GetChild(links[i].down).gameObject, nav.selectOnDown?.gameObject);
        }
    }
}
