// Stand-in for Unity's API (the Input System package): Unity can't run here. See README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal static readonly List<InputAction> all = new();

        public string name;
        public bool enabled { get; private set; }
        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name) { this.name = name; all.Add(this); }
        public void Enable() { enabled = true; }
        public void Disable() { enabled = false; }

        public struct CallbackContext
        {
            internal object value;
            /// <summary>
            /// A value whose type differs from T gives default(T) in this stub, unlike Unity, which
            /// throws.
            /// </summary>
            public T ReadValue<T>() where T : struct => value is T t ? t : default;
        }

        // Host: press an action by name on every enabled action of that name.
        public static void Press(string name, object value = null)
        {
            foreach (var a in Matching(name))
            {
                if (!a.enabled) continue;
                a.started?.Invoke(new CallbackContext { value = value });
                a.performed?.Invoke(new CallbackContext { value = value });
            }
        }
        public static void Release(string name)
        {
            foreach (var a in Matching(name)) a.canceled?.Invoke(new CallbackContext());
        }
        static List<InputAction> Matching(string name) => all.FindAll(a => a.enabled && a.name == name);
    }

    public class InputActionMap
    {
        public string name;
        public readonly List<InputAction> actions = new();
        public InputActionMap(string name) { this.name = name; }
        public InputAction AddAction(string name) { var a = new InputAction(name); actions.Add(a); return a; }
        public void Enable() { foreach (var a in actions) a.Enable(); }
        public void Disable() { foreach (var a in actions) a.Disable(); }
    }

    public class Gamepad
    {
        public static readonly List<Gamepad> all = new();
        public static Gamepad current => all.Count > 0 ? all[all.Count - 1] : null;
        /// <summary>
        /// This stub ignores both speeds, unlike Unity, which sets the gamepad's rumble motors.
        /// </summary>
        public void SetMotorSpeeds(float low, float high) { }
    }
}
