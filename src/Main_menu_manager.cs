/*
 * Drives the menu screens. On Awake it restores saved settings: six mixer volumes, the pixel
 * camera's assets PPU, the window scale factor and fullscreen. Every change is written back to
 * PlayerPrefs. It also builds the save-slot list from the SaveTest files in persistentDataPath,
 * wiring each button to save or load, and loads scenes asynchronously behind a progress screen.
 * Slot buttons are children of scroll_list_saves, and list building treats child indices as slot
 * numbers, so the container must be empty first; OnDisable and every save action empty it through
 * ClearSaves.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;//для кнопок
using UnityEngine.SceneManagement;//для сцен(запуска)
using UnityEngine.Audio;//для звуков-музыки

using System.IO;//для проверки сейвов, вроде

using UnityEngine.EventSystems;//для канваса и проч.

using UnityEngine.Experimental.Rendering.Universal;

public class Main_menu_manager : MonoBehaviour
{ 

    /// <summary>
    /// Panel shown while LoadLevelAsync runs, together with the label, percent text and slider
    /// below.
    /// </summary>
    public GameObject LoadingScreen;
    public Text loadingText;
    public Text loadingTextpercent;
    public Slider LoadingSlider;
 

    /// <summary>
    /// Its index is the stored ScreenResolutionFactor; the applied multiplier is that index plus
    /// one.
    /// </summary>
    public Dropdown ScreenResolutionFactorDropdown;


    


    /// <summary>
    /// Instantiated once per existing save file. It needs a Button on its root and children named
    /// sfn, info and time that carry Text components.
    /// </summary>
    public GameObject save_prefab;
    /// <summary>
    /// Appended after the listed saves when saving; clicking it writes to the next free slot index.
    /// </summary>
    public GameObject new_save_file_button;

    /// <summary>
    /// Holds the slot buttons. Its parent is the panel that is hidden after a save.
    /// </summary>
    public GameObject scroll_list_saves;

    public GameObject SavesList;


    /// <summary>
    /// Optional label; when it is assigned, the non-WebGL fullscreen path writes the display
    /// resolution into it.
    /// </summary>
    public Text ResDebugged;


    public Slider sliderAPPU;
    public Text textAPPU;


    [Header("Sounds Settings")]
    public AudioMixerGroup AudioMixerGroup;

    public Toggle FullScreenToggleButton;





    /// <summary>
    /// Multiplier for the 800x600 base window size. It is 1 until a stored factor is applied, and
    /// it is read again when fullscreen is turned off.
    /// </summary>
    private int res_factor = 1;

   
   


    /// <summary>
    /// Maps a 0-100 slider value linearly onto -80..0 dB for the exposed MasterVolume mixer
    /// parameter, shows the raw number and stores it. For example, 50 gives -40 dB and 100 gives 0
    /// dB; Mathf.Lerp clamps anything above 100 to 0 dB.
    /// </summary>
    public void ChangeMasterVolume(float volume)
    {
        AudioMixerGroup.audioMixer.SetFloat("MasterVolume", Mathf.Lerp(-80f, 0f, volume / 100));
        MasteVolumeTXT.text = volume.ToString();

        PlayerPrefs.SetFloat("MasterVolume", volume);
    }


    /// <summary>
    /// Same 0-100 to -80..0 dB mapping, applied to the UIVolume mixer parameter, its label and its
    /// PlayerPrefs key.
    /// </summary>
    public void ChangeUIVolume(float volume)
    {
        AudioMixerGroup.audioMixer.SetFloat("UIVolume", Mathf.Lerp(-80f, 0f, volume / 100));
        UIVolumeTXT.text = volume.ToString();

        PlayerPrefs.SetFloat("UIVolume", volume);
    }


    /// <summary>
    /// Same mapping, applied to the DialogVolume mixer parameter, its label and its PlayerPrefs
    /// key.
    /// </summary>
    public void ChangeDialogVolume(float volume)
    {
        AudioMixerGroup.audioMixer.SetFloat("DialogVolume", Mathf.Lerp(-80f, 0f, volume / 100));
        DialogVolumeTXT.text = volume.ToString();

        PlayerPrefs.SetFloat("DialogVolume", volume);
    }


    /// <summary>
    /// Same mapping, applied to the EffectVolume mixer parameter, its label and its PlayerPrefs
    /// key.
    /// </summary>
    public void ChangeEffectVolume(float volume)
    {
        AudioMixerGroup.audioMixer.SetFloat("EffectVolume", Mathf.Lerp(-80f, 0f, volume / 100));
        EffectVolumeTXT.text = volume.ToString();

        PlayerPrefs.SetFloat("EffectVolume", volume);
    }


    /// <summary>
    /// Same mapping, applied to the MusicVolume mixer parameter, its label and its PlayerPrefs key.
    /// </summary>
    public void ChangeMusicVolume(float volume)
    {
        AudioMixerGroup.audioMixer.SetFloat("MusicVolume", Mathf.Lerp(-80f, 0f, volume / 100));
        MusicVolumeTXT.text = volume.ToString();

        PlayerPrefs.SetFloat("MusicVolume", volume);
    }

    /// <summary>
    /// Same mapping, applied to the AmbientVolume mixer parameter, its label and its PlayerPrefs
    /// key.
    /// </summary>
    public void ChangeAmbientVolume(float volume)
    {
        AudioMixerGroup.audioMixer.SetFloat("AmbientVolume", Mathf.Lerp(-80f, 0f, volume / 100));
        AmbientVolumeTXT.text = volume.ToString();

        PlayerPrefs.SetFloat("AmbientVolume", volume);
    }





    #region volumes vars

        /// <summary>
        /// Labels showing each volume's value. Awake reaches each slider as the label's
        /// grandparent, so every label must sit exactly two levels below its Slider.
        /// </summary>
        public Text MasteVolumeTXT;
        public Text EffectVolumeTXT;
        public Text UIVolumeTXT;
        public Text DialogVolumeTXT;
        public Text MusicVolumeTXT;
        public Text AmbientVolumeTXT;

        /// <summary>
        /// Optional. CheckAPPU skips its work when this is null, while ChangeAssetsPPU writes to it
        /// directly.
        /// </summary>
        public UnityEngine.Experimental.Rendering.Universal.PixelPerfectCamera pixelCamera;
    #endregion

    /// <summary>
    /// Hides and empties the save list whenever this menu turns off, so the next visit lists it anew.
    /// </summary>
    void OnDisable()
    {
        SavesList.SetActive(false);
        ClearSaves();
    }

    void Awake()
    {
        // Each stored volume is applied to the mixer and its label, then pushed back onto its
        // slider. Keys never saved leave both the mixer and the slider at their scene defaults.
        if (PlayerPrefs.HasKey("MasterVolume"))
        {  
            ChangeMasterVolume(PlayerPrefs.GetFloat("MasterVolume"));
            MasteVolumeTXT.transform.parent.parent.GetComponent<Slider>().value = PlayerPrefs.GetFloat("MasterVolume");
        }

        if (PlayerPrefs.HasKey("UIVolume"))
        {  
            ChangeUIVolume(PlayerPrefs.GetFloat("UIVolume"));
            UIVolumeTXT.transform.parent.parent.GetComponent<Slider>().value = PlayerPrefs.GetFloat("UIVolume");
        }


        if (PlayerPrefs.HasKey("DialogVolume"))
        {  
            ChangeDialogVolume(PlayerPrefs.GetFloat("DialogVolume"));
            DialogVolumeTXT.transform.parent.parent.GetComponent<Slider>().value = PlayerPrefs.GetFloat("DialogVolume");
        }


        if (PlayerPrefs.HasKey("EffectVolume"))
        {  
            ChangeEffectVolume(PlayerPrefs.GetFloat("EffectVolume"));
            EffectVolumeTXT.transform.parent.parent.GetComponent<Slider>().value = PlayerPrefs.GetFloat("EffectVolume");
        }


        if (PlayerPrefs.HasKey("MusicVolume"))
        {  
            ChangeMusicVolume(PlayerPrefs.GetFloat("MusicVolume"));
            MusicVolumeTXT.transform.parent.parent.GetComponent<Slider>().value = PlayerPrefs.GetFloat("MusicVolume");
        }


        if (PlayerPrefs.HasKey("AmbientVolume"))
        {  
            ChangeAmbientVolume(PlayerPrefs.GetFloat("AmbientVolume"));
            AmbientVolumeTXT.transform.parent.parent.GetComponent<Slider>().value = PlayerPrefs.GetFloat("AmbientVolume");
        }



        // Order matters: the scale factor is restored before fullscreen because FullScreenChange's
        // windowed branch sizes the window from res_factor.
        CheckAPPU();
        CheckScreenResolutionFactor();
        FullScreenCheck();


        UnityEngine.Debug.Log("Awake Menu");
    }


    #region APPU
    /// <summary>
    /// Copies the stored assets pixels-per-unit onto the slider, the pixel-perfect camera and its
    /// label. It does nothing when no camera is assigned or no value was saved; Pause_Menu also
    /// calls it from Start.
    /// </summary>
    public void CheckAPPU()
    {
        if (pixelCamera != null)
        {
            if (PlayerPrefs.HasKey("APPU"))
            {
                int checkedValue = PlayerPrefs.GetInt("APPU");
                sliderAPPU.value = checkedValue;

                pixelCamera.assetsPPU = checkedValue;
                textAPPU.text = checkedValue.ToString();
            }
        }
    }

    /// <summary>
    /// Slider callback. It truncates the slider value to an int, applies it to the camera, shows it
    /// and stores it under APPU.
    /// </summary>
    public void ChangeAssetsPPU()
    {
        int value = (int)sliderAPPU.value;

        pixelCamera.assetsPPU = value;
        textAPPU.text = value.ToString();



        PlayerPrefs.SetInt("APPU", value);
    }
    #endregion

    #region Loading Saves
    /// <summary>
    /// Fills scroll_list_saves with one button per consecutive save file SaveTest0, SaveTest1, and
    /// so on, stopping at 25 or at the first missing index. With ForSaving, each button overwrites
    /// its own slot and a trailing new-save button is added; without it, each button loads its
    /// slot. The container is assumed to be empty on entry, because child index i is treated as
    /// slot i.
    /// </summary>
    public void GetSaveFilesList(bool ForSaving)
    {
        EventSystem.current.SetSelectedGameObject(null);//убирает выделение кнопок в канвасе для событий


        Debug.Log("GetSaves");

        string path = Application.persistentDataPath;
        string nameOfSave = "/SaveTest";//исходя из fileWriter'a и unity

        // If slot 0 is missing there are no saves. Loading then returns with an empty list and
        // nothing selected, while saving offers only the new-save button.
        bool check = System.IO.File.Exists(path + nameOfSave + "0" + ".sxsdat");

        if(!check) //если файла сохранения 1 - вообще нет
        {
            if(!ForSaving)//если это не для сохранения каты, а вызвано через нью гейм
            {
                return;
            }

            // Instantiate appends the button as the container's last child, which is why
            // GetChild(childCount - 1) finds it.
            Instantiate(new_save_file_button, scroll_list_saves.transform);
            Transform newbuttontransform = scroll_list_saves.transform.GetChild(scroll_list_saves.transform.childCount - 1);

            // The slot index is read when the button is clicked, not now. With an otherwise empty
            // list it is 0, the first save file.
            newbuttontransform.GetComponent<Button>().onClick.AddListener(
                delegate { SaveManager.instance.Save(scroll_list_saves.transform.childCount - 1); });

            newbuttontransform.GetComponent<Button>().onClick.AddListener(
                delegate { scroll_list_saves.transform.parent.gameObject.SetActive(false); });//отключение меню сохранений

            // Listeners run in the order they were added: save, hide the panel, clear the list,
            // resume the game.
            newbuttontransform.GetComponent<Button>().onClick.AddListener(
                delegate { ClearSaves(); });

            newbuttontransform.GetComponent<Button>().onClick.AddListener(
                delegate { Pause_Menu.instance.ResumeGame(); });

            return;
        }

        // First pass creates one blank slot button per consecutive file, so the second pass can
        // reach neighbours when linking navigation.
        for (int i = 0; i < 25; i++)//считаем файлы сохранений
        {
            if (!File.Exists(Application.persistentDataPath + "/SaveTest" + i + ".sxsdat"))
            {
                break;
            }

            Instantiate(save_prefab, scroll_list_saves.transform);

            Debug.Log("save " + i);
        };
        

        // Second pass fills in and wires the buttons. It also stops at the first missing file, so
        // starting from an empty container, child i matches file SaveTest i.
        for (int i = 0; i < scroll_list_saves.transform.childCount; i++)
        {
            if (!File.Exists(Application.persistentDataPath + "/SaveTest" + i + ".sxsdat"))
            {
                break;
            }

            // Copied into a per-iteration local so each listener captures its own slot number
            // rather than the loop variable that all iterations share.
            int saveint = i;

            Transform newbuttontransform = scroll_list_saves.transform.GetChild(i);

            // Labels are numbered from 1, so slot 0 shows save_file_1.
            newbuttontransform.Find("sfn").GetComponent<Text>().text = "save_file_" + (i + 1);

            // GetSaveInfo must return at least three entries: the first two form the info line and
            // the third fills the time line.
            string[] saveInfo = SaveManager.instance.GetSaveInfo(i);

            newbuttontransform.Find("info").GetComponent<Text>().text = saveInfo[0] + ", " + saveInfo[1];
            newbuttontransform.Find("time").GetComponent<Text>().text = saveInfo[2];

            
            // Explicit up and down links chain the slots for keyboard or gamepad navigation. The
            // first slot gets no up target and the current last child gets no down target.
            Navigation navButton = new Navigation{ mode = Navigation.Mode.Explicit };

            if(i != 0)
            {
                navButton.selectOnUp = scroll_list_saves.transform.GetChild(i - 1).GetComponent<Button>();
            }

            if(i != scroll_list_saves.transform.childCount - 1)
            {
                navButton.selectOnDown = scroll_list_saves.transform.GetChild(i + 1).GetComponent<Button>();
            }

            newbuttontransform.GetComponent<Button>().navigation = navButton;


            if (ForSaving) //обьявляет сейвддтерминал, если ForSaving = true
            {
                newbuttontransform.GetComponent<Button>().onClick.AddListener(
                delegate { SaveManager.instance.Save(saveint);});

                newbuttontransform.GetComponent<Button>().onClick.AddListener(
                    delegate { scroll_list_saves.transform.parent.gameObject.SetActive(false); });//отключение меню сохранений

                newbuttontransform.GetComponent<Button>().onClick.AddListener(
                    delegate { ClearSaves(); });

                newbuttontransform.GetComponent<Button>().onClick.AddListener(
                    delegate { Pause_Menu.instance.ResumeGame(); });
            }
            else
            {
                // Loading goes through AdvancedLoadGame, which starts an async scene load for this
                // slot.
                newbuttontransform.GetComponent<Button>().onClick.AddListener(
                delegate { AdvancedLoadGame(saveint); });
            }

            Debug.Log("resulted " + i);
        }

        // With N saves listed, the new-save button becomes child N, so its click saves to index N,
        // the next free file name.
        if (ForSaving)
        {
            Instantiate(new_save_file_button, scroll_list_saves.transform);
            Transform newbuttontransform = scroll_list_saves.transform.GetChild(scroll_list_saves.transform.childCount - 1);

            newbuttontransform.GetComponent<Button>().onClick.AddListener(
                delegate { SaveManager.instance.Save(scroll_list_saves.transform.childCount - 1); });

            newbuttontransform.GetComponent<Button>().onClick.AddListener(
                delegate { scroll_list_saves.transform.parent.gameObject.SetActive(false); });//отключение меню сохранений

            newbuttontransform.GetComponent<Button>().onClick.AddListener(
                delegate { ClearSaves(); });


            newbuttontransform.GetComponent<Button>().onClick.AddListener(
                delegate { Pause_Menu.instance.ResumeGame(); });


            // Patches navigation so the last save and the new-save button point at each other. For
            // example, with two saves (three children), the new button's up target is child 1, and
            // child 1 links up to child 0 and down to child 2.
            Navigation otherButton = new Navigation { mode = Navigation.Mode.Explicit };
            Navigation lastButton = new Navigation { mode = Navigation.Mode.Explicit };

            otherButton.selectOnUp = scroll_list_saves.transform.GetChild(scroll_list_saves.transform.childCount - 2).GetComponent<Button>();
            newbuttontransform.GetComponent<Button>().navigation = otherButton;

            if(scroll_list_saves.transform.childCount >= 3)
            {
                lastButton.selectOnUp = scroll_list_saves.transform.GetChild(scroll_list_saves.transform.childCount - 3).GetComponent<Button>();
            }
            
            lastButton.selectOnDown = scroll_list_saves.transform.GetChild(scroll_list_saves.transform.childCount - 1).GetComponent<Button>();
            scroll_list_saves.transform.GetChild(scroll_list_saves.transform.childCount - 2).GetComponent<Button>().navigation = lastButton;
        }

        // Selects the first child so navigation starts at the top; every path that reaches this
        // line has created at least one button.
        EventSystem.current.SetSelectedGameObject(scroll_list_saves.transform.GetChild(0).gameObject);
        Debug.Log("LoadSave Menu");
    }

    /// <summary>
    /// Reads the stored FullScreen flag, which is 0 (windowed) when never saved, mirrors it on the
    /// toggle and applies it. It is skipped when no toggle is assigned.
    /// </summary>
    public void FullScreenCheck()
    {
        if(FullScreenToggleButton == null)
            return;
            
        bool checker = System.Convert.ToBoolean(PlayerPrefs.GetInt("FullScreen"));
        FullScreenToggleButton.isOn = checker;

        FullScreenChange(checker);
    }


    

    /// <summary>
    /// Destroys every slot button. Unity's Destroy takes effect at the end of the frame, so
    /// childCount does not drop immediately.
    /// </summary>
    public void ClearSaves()
    {
        foreach (Transform child in scroll_list_saves.transform)
        {
            Destroy(child.gameObject);
            Debug.Log("deleted");
        }
    }

    #endregion


    

    #region Screen Resolution
    /// <summary>
    /// Stores the dropdown index, then uses index plus one as the multiplier for 800x600, keeping
    /// the current fullscreen state. For example, index 2 gives 2400x1800.
    /// </summary>
    public void ScreenResolutionFactorChange(int factor)
    {
        PlayerPrefs.SetInt("ScreenResolutionFactor", factor);

        res_factor = factor += 1;
        
        Screen.SetResolution(800 * res_factor, 600 * res_factor,
            Screen.fullScreen);
    }


    /// <summary>
    /// Restores the stored index onto the dropdown and applies it again. With no stored key,
    /// res_factor stays 1.
    /// </summary>
    public void CheckScreenResolutionFactor()
    {
        if (PlayerPrefs.HasKey("ScreenResolutionFactor"))
        {
            int value = PlayerPrefs.GetInt("ScreenResolutionFactor");

            ScreenResolutionFactorDropdown.value = value;

            ScreenResolutionFactorChange(value);
        }

    }



    /// <summary>
    /// On WebGL it always requests fullscreen at the display resolution and disables the toggle,
    /// ignoring the argument and storing nothing. On other platforms it stores the choice and
    /// either fills the display height at 4:3 or goes back to the res_factor window.
    /// </summary>
    public void FullScreenChange(bool fullScreen)
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            Debug.Log(Screen.currentResolution.width + " " + Screen.currentResolution.height);

            FullScreenToggleButton.interactable = false;
        }
        else
        {
            if(ResDebugged != null)
                ResDebugged.text = (Screen.currentResolution.width + "x" + Screen.currentResolution.height);

            if(fullScreen)
            {
                // The display height is kept and the width is scaled to 4:3. For example,
                // height 1080 gives 600/1080 = 0.5556, then 800/0.5556 = 1440, for 1440x1080.
                int setHeight = Screen.currentResolution.height;

                float setWidth = 600f / Screen.currentResolution.height;
                setWidth = 800f / setWidth;

                Screen.SetResolution(Mathf.RoundToInt(setWidth), setHeight, true);

                PlayerPrefs.SetInt("FullScreen", 1);
            }
            else
            {
                PlayerPrefs.SetInt("FullScreen", 0);

                // The windowed size comes from res_factor; for example, factor 2 gives 1600x1200.
                Screen.SetResolution(800 * res_factor, 600 * res_factor, false);
            }
        }
    }
    #endregion


    #region NewGame/Save/LoadSave/BackToMenu

    /// <summary>
    /// Loads build index 1 behind the loading screen.
    /// </summary>
    public void StartNewGame()
    {
        StartCoroutine(LoadLevelAsync(1));
    }


    public void SaveGame(int id)
    {
        SaveManager.instance.Save(id);
    }

    /// <summary>
    /// SetLoadInfo's return value is used as the build index of the scene to load.
    /// </summary>
    public void AdvancedLoadGame(int id)
    {
        StartCoroutine(LoadLevelAsync(SaveManager.instance.SetLoadInfo(id)));
    }

    /// <summary>
    /// Passes the slot id to SaveManager.LoadSaveFile. No loading screen is started from here.
    /// </summary>
    public void LoadGame(int id)
    {
        SaveManager.instance.LoadSaveFile(id);
    }

    /// <summary>
    /// Loads build index 0 behind the loading screen.
    /// </summary>
    public void LoadnMainMenu()
    {
        StartCoroutine(LoadLevelAsync(0));
    }

    public void LoadLevel(int id)
    {
        StartCoroutine(LoadLevelAsync(id));
    }

    /// <summary>
    /// Starts the load before showing the screen, then every frame maps progress onto 0..1 for the
    /// slider and a rounded percentage. Progress stops at 0.9 until activation, so a progress of
    /// 0.45 shows 50%.
    /// </summary>
    IEnumerator LoadLevelAsync(int id)//для загрузки сцены сменяющийся по загрузке
    {
        var operation = SceneManager.LoadSceneAsync(id);

        loadingText.text = Localization_Manager.GetTranslate("MM_loading");
        LoadingScreen.SetActive(true);


        while (!operation.isDone)
        {            
            float progress = Mathf.Clamp01(operation.progress / 0.9f); //заполнение слайдера
            LoadingSlider.value = progress;
            loadingTextpercent.text = Mathf.Round(progress * 100) + "%";

            yield return null;
        }
    }
    #endregion
    #region Exit
    /// <summary>
    /// Application.Quit has no effect inside the editor.
    /// </summary>
    public void ExitGame()
    {
        Application.Quit();
    }
    #endregion
}
