using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions (Unity generates this class from the SXSNewControls asset). Each action
/// is named as its property, so pressing "Accept" reaches every enabled Accept action.
/// </summary>
public class SXSNewControls
{
    // One map per object; MainActionMap hands out the same one every time.
    public MainActionMapActions MainActionMap { get; } = new MainActionMapActions();

    public void Enable()
    {
        MainActionMap.Enable();
    }

    public void Disable()
    {
        MainActionMap.Disable();
    }

    public class MainActionMapActions
    {
        private readonly InputActionMap map = new InputActionMap("MainActionMap");

        public InputAction Accept { get; }
        public InputAction Cancel { get; }
        public InputAction RightMouse { get; }
        public InputAction SkipDialogue { get; }
        public InputAction interact { get; }
        public InputAction Inventory { get; }
        public InputAction Map { get; }
        public InputAction PauseMenu { get; }
        public InputAction Movement { get; } // Vector2
        public InputAction ChangeSpeed { get; } // float

        public MainActionMapActions()
        {
            Accept = map.AddAction("Accept");
            Cancel = map.AddAction("Cancel");
            RightMouse = map.AddAction("RightMouse");
            SkipDialogue = map.AddAction("SkipDialogue");
            interact = map.AddAction("interact");
            Inventory = map.AddAction("Inventory");
            Map = map.AddAction("Map");
            PauseMenu = map.AddAction("PauseMenu");
            Movement = map.AddAction("Movement");
            ChangeSpeed = map.AddAction("ChangeSpeed");
        }

        public void Enable()
        {
            map.Enable();
        }

        public void Disable()
        {
            map.Disable();
        }
    }
}
