using UnityEngine.InputSystem;

/// <summary>
/// Input actions of the hacking panel (Unity generates this class from the RENRERONewControls
/// asset). Each action is named as its property.
/// </summary>
public class RENRERONewControls
{
    // One map per object; MainActionMap hands out the same one every time.
    public MainActionMapActions MainActionMap { get; } = new MainActionMapActions();

    public class MainActionMapActions
    {
        private readonly InputActionMap map = new InputActionMap("MainActionMap");

        public InputAction Movement { get; } // Vector2
        public InputAction Accept { get; }
        public InputAction Cancel { get; }

        public MainActionMapActions()
        {
            Movement = map.AddAction("Movement");
            Accept = map.AddAction("Accept");
            Cancel = map.AddAction("Cancel");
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
