/*
 * Singleton pause controller. The PauseMenu input action switches between paused and running.
 * Pausing shows the menu, sets time scale to 0 and closes the quest window and inventory; resuming
 * hides the menu and restores time scale 1. Both directions keep InteractionController.GameOnPause
 * equal to the local flag. Start resumes the game, restores the pixel camera PPU through the
 * menu's Main_menu_manager, and creates and enables the input actions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.InputSystem;//new Input System

public class Pause_Menu : MonoBehaviour
{
    public static Pause_Menu instance;

    [SerializeField]private bool GameIsPaused = false;
    public GameObject PauseMenu;


    private SXSNewControls inputActions;
    private void Awake()
    {
        // Each Pause_Menu that wakes overwrites instance, so the last one to run Awake is the one
        // the menu buttons reach.
        instance = this;
    }

    void Start()
    {
        ResumeGame();

        PauseMenu.GetComponent<Main_menu_manager>().CheckAPPU();

        // The actions are created in Start, after OnEnable has already run once. OnEnable's null
        // check covers that first call, and Start enables the map itself.
        inputActions = new SXSNewControls();


        inputActions.MainActionMap.PauseMenu.started += 
            ctx =>    {                                   
                                    // Fires on the press's started phase, so each press toggles
                                    // the pause state once.
                                    PauseResumeGame();
                                };
        inputActions.MainActionMap.Enable();
    }



    #region InputSystem
    void OnEnable()
    {
        if (inputActions != null)
        {
            inputActions.MainActionMap.Enable();
        }
    }


    void OnDisable()
    {
        inputActions.MainActionMap.Disable();
    }
    #endregion



    private void PauseResumeGame()
    {
        Debug.Log("esc " + GameIsPaused);

        if(GameIsPaused == true)
        {
            ResumeGame();
        }
        else
        {
            PauseGame();
        }
    }

    public void ResumeGame()
    {
        PauseMenu.SetActive(false);
        Time.timeScale = 1f;
        // The chained assignment sets both pause flags to the same value in one step.
        GameIsPaused = InteractionController.instance.GameOnPause = false;
    }


    public void PauseGame()
    {
        PauseMenu.SetActive(true);
        Time.timeScale = 0f;
        // Setting time scale to 0 freezes time-scaled updates while the menu is open.
        GameIsPaused = InteractionController.instance.GameOnPause = true;

        //закрытие окон, если игра на паузе
        QuestManager.instance.ShowQuestWindow(false);
        InventoryController.instance.ToggleInventory(false);
    }
}
