/*
 * Tests the overworld pieces (minimap, audio, door, health bar, sticker zone, claw paw, level
 * change and pause), each built alone with Make or, for the paw, with GameScene.Build. Audio,
 * Player and Minimap are shared builders, and Player sets the detection point and layer that the
 * interact input uses. Tests drive the components through pressed inputs, button clicks, moved
 * colliders and frames, then compare active flags, scales, play counts, colours and texts.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J20 minimap, J21 audio, J22 door, health bar, sticker zone and claw paw (issue 17), quest window, level change (issue 9), pause (J17).
public class OverworldPartsTests : TestBase
{
    // Every clip named as its field; each sound is a copy of soundObject.
    static AudioManager Audio()
    {
        var audio = Make<AudioManager>("audio");
        // Reflection covers every public AudioClip field, so a newly added clip needs no change
        // here.
        foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(audio, new AudioClip { name = f.Name });
        audio.soundObject = new GameObject("sound", typeof(AudioSource));
        return audio;
    }

    static InteractionController Player()
    {
        var player = Make<InteractionController>("Sashley");
        // Detection starts at the player's own transform, so a collider at the player's position
        // is what interact finds.
        player.detectionPoint = player.transform;
        player.detectionLayer = 1;
        return player;
    }

    static MinimapManager Minimap()
    {
        var map = Make<MinimapManager>("minimap");
        map.MapObject = new GameObject("map");
        map.MapObject.SetActive(false);
        // MapRect is a child of the hidden MapObject, so zoom can be tested without showing the
        // map.
        map.MapRect = (RectTransform)new GameObject("map image", typeof(RectTransform)).transform;
        map.MapRect.SetParent(map.MapObject.transform, false);
        return map;
    }

    [Fact]
    public void Map_ShowsOnMapAndHidesOnMapAgain()
    {
        var map = Minimap();
        Host.Press("Map");
        Assert.True(map.MapObject.activeSelf);
        Host.Press("Map");
        Assert.False(map.MapObject.activeSelf);
    }

    [Fact]
    public void MapZoom_StepsByAQuarterBelowOneAndByOneAbove_WithinAQuarterAndFive()
    {
        var map = Minimap();
        Button zoomIn = ButtonTo(map.UpscaleMap), zoomOut = ButtonTo(map.DownscaleeMap);
        // Four zoom-outs from 1 stop at the 0.25 floor, eight zoom-ins climb by quarters to 1 and
        // then by ones to the cap of 5, and four zoom-outs come back by ones to 1.
        var scales = "----++++++++----".Select(c =>
        {
            (c == '+' ? zoomIn : zoomOut).onClick.Invoke();
            return map.MapRect.localScale.x;
        });
        // The clicks run only when ToArray enumerates the lazy Select, one per character in string
        // order.
        Assert.Equal(new[] { .75f, .5f, .25f, .25f, .5f, .75f, 1, 2, 3, 4, 5, 5, 4, 3, 2, 1 }, scales.ToArray());
    }

    [Fact]
    public void Audio_AnEffectPlaysItsClipOnce_UnknownNamePlaysNothing_MusicLoopsOneTrack()
    {
        var audio = Audio();
        audio.PlaySFX("lever");
        // udar plays one of two clips, so only membership in the pair is checked.
        audio.PlaySFX("udar");
        // An unknown name creates no sound object, which is why there are two sounds.
        audio.PlaySFX("no_such_sound");
        // Sounds are children of the manager, found by walking its transform.
        var sounds = audio.transform.Cast<Transform>().Select(t => t.GetComponent<AudioSource>()).ToList();
        Assert.Equal(2, sounds.Count);
        Assert.Equal(("sfx_lever", 1, false), (sounds[0].clip.name, sounds[0].playCount, sounds[0].loop));
        Assert.Contains(sounds[1].clip.name, new[] { "sfx_udar_01", "sfx_udar_02" });

        audio.PlayMusic(13);
        var first = audio.currentMusicObject;
        // Track 19 replaces track 13, whose object is gone after the next frame.
        audio.PlayMusic(19);
        audio.PlayMusic(7); // no such track: the current one goes on
        Host.Frame();
        // A destroyed Unity object compares as false, so this checks that the first music object
        // was removed.
        Assert.False(first);
        var music = audio.transform.Cast<Transform>().Select(t => t.GetComponent<AudioSource>()).Where(s => s.loop).ToList();
        Assert.Single(music);
        Assert.Equal(("music_19", 1), (music[0].clip.name, music[0].playCount));
        Assert.Same(music[0].gameObject, audio.currentMusicObject);
    }

    [Fact]
    public void Door_OpensAndClosesWithItsSounds_FromItsLever()
    {
        Player();
        var door = Make<door_script>("door", null, false);
        var animator = door.gameObject.AddComponent<Animator>();
        AudioSource open = Make<AudioSource>("open", door.transform), close = Make<AudioSource>("close", door.transform);
        // The sounds are set by field name before the door turns active.
        Set(door, "SoundOpen", open);
        Set(door, "SoundClose", close);
        door.gameObject.SetActive(true);
        // The lever sits at the origin, where the player's detection point is, so interact reaches
        // it.
        Make<BoxCollider2D>("lever").gameObject.AddComponent<Silent_Button>().customEvent.AddListener(door.DoorControll);
        Host.Frame();

        Host.Press("interact");
        // The open bool and the matching sound alternate with each press.
        Assert.Equal((true, 1, 0), (animator.GetBool("open"), open.playCount, close.playCount));
        Host.Press("interact");
        Assert.Equal((false, 1, 1), (animator.GetBool("open"), open.playCount, close.playCount));
        NoErrors();
    }

    [Fact]
    public void HealthBar_ShowsLostHealthWithAHit_IgnoresHealingAndHitsAfterDeath()
    {
        var audio = Audio();
        var bar = Make<HealthBar>("health bar");
        bar.fillBar = Make<Image>("fill", bar.transform);
        bar.helthText = Make<Text>("text", bar.transform);

        bar.LoseHealth(30);
        Assert.Equal((70, .7f, "70/ 100"), (bar.health, bar.fillBar.fillAmount, bar.helthText.text));
        Assert.Equal("sfx_hitsound", audio.transform.GetChild(0).GetComponent<AudioSource>().clip.name);
        // A negative loss is ignored rather than healing.
        bar.LoseHealth(-5);
        Assert.Equal(70, bar.health);
        // 80 from 70 takes health to -10 and logs the death; a later hit changes nothing.
        bar.LoseHealth(80);
        Assert.Contains("You died...", Host.Log);
        bar.LoseHealth(5);
        // Health is not clamped at zero: -10 stays and is shown.
        Assert.Equal((-10, "-10/ 100"), (bar.health, bar.helthText.text));
    }

    [Fact]
    public void StickerZoneAndClawPaw_KeepTheirStateWhileAnotherLeaves_UndoItWhenTheirOwnLeaves()
    {
        var zone = Make<ControllerStickerZone>("sticker zone");
        zone.sprite = zone.gameObject.AddComponent<Image>();
        zone.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        var pad = Make<BoxCollider2D>("pad");
        pad.tag = "GameController";
        var other = Make<BoxCollider2D>("other");
        var away = new Vector3(-5, 0, 0);
        // Both colliders start away and a frame passes, so the later moves count as entering.
        pad.transform.position = other.transform.position = away;
        Host.Frame();

        other.transform.position = Vector3.zero;
        Host.Frame();
        // A collider without the GameController tag entering leaves the zone white.
        Assert.Equal(Color.white, zone.sprite.color);
        pad.transform.position = Vector3.zero;
        Host.Frame();
        other.transform.position = away;
        Host.Frame();
        // With the pad inside, the zone is grey 155 and the other collider leaving does not reset
        // it; only the pad leaving restores white.
        Assert.Equal((Color)new Color32(155, 155, 155, 255), zone.sprite.color);
        pad.transform.position = away;
        Host.Frame();
        Assert.Equal(Color.white, zone.sprite.color);

        // A claw paw in the slime's attack: its second sprite while on the heart.
        var s = GameScene.Build();
        s.player.transform.position = s.band.transform.position;
        Host.Frame();
        s.battle.EnemyTurn();
        var go = new GameObject("paw", typeof(RectTransform), typeof(Image));
        go.transform.SetParent(s.attackGroup.transform, false);
        var look = go.GetComponent<Image>();
        look.sprite = new Sprite { name = "paw1" };
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var paw = go.AddComponent<AimFollow_heart>();
        (paw.playerHeart, paw.paw2) = (s.heart.transform, new Sprite { name = "paw2" });
        // The paw starts 100 units off the heart and another collider reaches the heart first, so
        // only the paw's own arrival changes its sprite.
        go.transform.position = s.heart.transform.position + new Vector3(0, 100);
        other.transform.position = s.heart.transform.position;
        Host.Frame();
        go.transform.position = s.heart.transform.position;
        Host.Frame();
        other.transform.position = away;
        Host.Frame();
        // paw2 stays on after the other collider leaves, and the hero's health reads 13.
        Assert.Equal(("paw2", 13), (look.sprite.name, s.hero.heroSperhealth));
        // Moving the paw off the heart brings back paw1.
        go.transform.position += new Vector3(0, 100);
        Host.Frame();
        Assert.Equal("paw1", look.sprite.name);
        NoErrors();
    }

    [Fact]
    public void LevelChange_PlayerWalkingIn_ShowsItsLoadingScreenAndLoadsItsLevel()
    {
        var change = Make<LevelChange>("to level 2");
        change.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        change.levelToLoad = 2;
        change.LoadScreen = new GameObject("loading screen");
        change.LoadScreen.SetActive(false);
        change.Slider = Make<Slider>("bar", change.LoadScreen.transform);
        var player = Make<BoxCollider2D>("Sashley");
        player.tag = "Player";
        var npc = Make<BoxCollider2D>("npc");
        player.transform.position = npc.transform.position = new Vector3(5, 0, 0);
        // A frame with both colliders away, so the later moves count as entries.
        Host.Frame();

        // An untagged collider entering loads nothing and keeps the screen hidden.
        npc.transform.position = Vector3.zero;
        Host.Run(0.1f);
        Assert.Equal((0, false), (SceneManager.GetActiveScene().buildIndex, change.LoadScreen.activeSelf));
        player.transform.position = Vector3.zero;
        Host.Run(0.1f);
        // The Player tag starts the load: scene 2 is active, the screen is shown and the bar reads
        // 1.
        Assert.Equal((2, true, 1f), (SceneManager.GetActiveScene().buildIndex, change.LoadScreen.activeSelf, change.Slider.value));
    }

    [Fact]
    public void Pause_StopsTimeAndClosesQuestWindowAndInventory_PressingAgainResumes()
    {
        var hero = Make<HeroStats>("hero");
        var battle = Make<BattleSystem>("battle", null, false);
        battle.SashleyUnits.Add(hero);
        // Six ACT texts and three enemy images are filled in before activation, so BattleSystem
        // starts with them in place.
        for (int i = 0; i < 6; i++) battle.ACTtexts[i] = new GameObject("act", typeof(Text), typeof(Button)).GetComponent<Text>();
        for (int i = 0; i < 3; i++) battle.EnemyImages[i] = new GameObject("enemy", typeof(Image), typeof(Animator)).GetComponent<Image>();
        battle.gameObject.SetActive(true);
        var inventory = Make<InventoryController>("inventory");
        inventory.ui_Window = new GameObject("inventory window");
        var player = Player();
        Audio();
        var quests = Make<QuestManager>("quests");
        quests.QuestWindow = new GameObject("quest window");
        quests.QuestWindow.SetActive(false);
        var menu = Make<Main_menu_manager>("pause menu", null, false);
        menu.SavesList = new GameObject("saves");
        menu.scroll_list_saves = new GameObject("save list");
        Make<Pause_Menu>("pause").PauseMenu = menu.gameObject;
        Host.Frame();

        ButtonTo(() => quests.ShowQuestWindow(true)).onClick.Invoke();
        Assert.True(quests.QuestWindow.activeSelf);
        (inventory.isOpen, player.PIsBusy) = (true, true); // as Inventory leaves it open

        // One press both pauses (timeScale 0, GameOnPause) and closes the open quest window and
        // inventory, clearing isOpen and PIsBusy.
        Host.Press("PauseMenu");
        Assert.Equal((true, 0f, true), (menu.gameObject.activeSelf, Time.timeScale, player.GameOnPause));
        Assert.Equal((false, false, false, false), (quests.QuestWindow.activeSelf, inventory.ui_Window.activeSelf, inventory.isOpen, player.PIsBusy));

        // The second press hides the menu and restores timeScale 1.
        Host.Press("PauseMenu");
        Assert.Equal((false, 1f, false), (menu.gameObject.activeSelf, Time.timeScale, player.GameOnPause));
        NoErrors();
    }
}
