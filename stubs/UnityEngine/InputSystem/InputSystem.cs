// Plain stand-in for the Unity Input System package (UnityEngine.InputSystem): not the package itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }
    public enum InputActionType { Value, Button, PassThrough }

    /// <summary>One control of a device; its value is set by the caller (the device's role).</summary>
    public class InputControl
    {
        public InputControl(string name = null, string displayName = null)
        {
            this.name = name ?? "";
            this.displayName = displayName ?? this.name;
            path = "/" + this.name;
        }
        public string name { get; set; }
        public string displayName { get; set; }
        public string path { get; set; }
    }

    public class InputControl<TValue> : InputControl where TValue : struct
    {
        public InputControl(string name = null, string displayName = null) : base(name, displayName) { }
        public TValue value { get; set; }
        public TValue ReadValue() { return value; }
    }

    public class Vector2Control : InputControl<Vector2>
    {
        public Vector2Control(string name) : base(name) { }
        public float magnitude { get { return value.magnitude; } }
    }

    public class InputDevice : InputControl
    {
        public InputDevice(string name) : base(name) { }
    }

    /// <summary>The current pointer; when none is set it is the current mouse.</summary>
    public class Pointer : InputDevice
    {
        private static Pointer s_Current;
        public static Pointer current { get { return s_Current ?? Mouse.current; } set { s_Current = value; } }

        public Pointer(string name = "Pointer") : base(name) { }
        public Vector2Control position { get; } = new Vector2Control("position");
        /// <summary>Movement since the last frame, set by the caller.</summary>
        public Vector2Control delta { get; } = new Vector2Control("delta");
    }

    public class Mouse : Pointer
    {
        /// <summary>A mouse is present by default; set to null to unplug it.</summary>
        public static new Mouse current { get; set; } = new Mouse();
        public Mouse() : base("Mouse") { }
    }

    /// <summary>No gamepad is connected unless the caller sets current.</summary>
    public class Gamepad : InputDevice
    {
        public static Gamepad current { get; set; }
        public Gamepad(string name = "Gamepad") : base(name) { }
    }

    /// <summary>No joystick is connected unless the caller sets current.</summary>
    public class Joystick : InputDevice
    {
        public static Joystick current { get; set; }
        public Joystick(string name = "Joystick") : base(name) { }
    }

    public struct InputBinding
    {
        public InputBinding(string path) { this.path = path; }
        public string path { get; set; }
    }

    /// <summary>
    /// An action: handlers run when the caller (standing for the device) calls Trigger, then Release.
    /// Only an enabled action reacts.
    /// </summary>
    public class InputAction
    {
        public struct CallbackContext
        {
            internal InputAction m_Action;
            internal InputActionPhase m_Phase;
            internal InputControl m_Control;
            public InputControl control { get { return m_Control; } }
            public TValue ReadValue<TValue>() where TValue : struct { return m_Action.ReadValue<TValue>(); }
        }

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name ?? "";
            this.type = type;
            if (binding != null) AddBinding(binding);
        }

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }
        private readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        public IReadOnlyList<InputBinding> bindings { get { return m_Bindings; } }
        public bool enabled { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public InputControl activeControl { get; private set; }
        internal object m_Value;
        private bool m_Pressed;
        private int m_PressTick = -1, m_ReleaseTick = -1;

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void AddBinding(string path) { m_Bindings.Add(new InputBinding(path)); }

        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            phase = InputActionPhase.Waiting;
        }

        public void Disable()
        {
            if (!enabled) return;
            if (m_Pressed) Release();
            enabled = false;
            phase = InputActionPhase.Disabled;
        }

        /// <summary>
        /// The device acts: the action takes the value (1 when none is given, as for a button),
        /// and started then performed handlers run. control defaults to one named after the first binding.
        /// </summary>
        public void Trigger(object value = null, InputControl control = null)
        {
            if (!enabled) return;
            m_Value = value ?? 1f;
            activeControl = control ?? DefaultControl();
            if (!m_Pressed) m_PressTick = InputFrame.tick;
            m_Pressed = true;
            Raise(started, InputActionPhase.Started);
            Raise(performed, InputActionPhase.Performed);
        }

        /// <summary>The device lets go: the value returns to default and canceled handlers run.</summary>
        public void Release(InputControl control = null)
        {
            if (!enabled || !m_Pressed) return;
            m_Pressed = false;
            m_ReleaseTick = InputFrame.tick;
            if (control != null) activeControl = control;
            Raise(canceled, InputActionPhase.Canceled);
            m_Value = null;
            phase = InputActionPhase.Waiting;
        }

        private InputControl DefaultControl()
        {
            var c = controls;
            return c.Count > 0 ? c[0] : new InputControl(name);
        }

        /// <summary>One control per binding: "&lt;Keyboard&gt;/enter" gives control "enter" at path "/Keyboard/enter".</summary>
        public IReadOnlyList<InputControl> controls
        {
            get
            {
                var list = new List<InputControl>();
                foreach (var b in m_Bindings)
                {
                    if (string.IsNullOrEmpty(b.path)) continue;
                    string control = b.path.Substring(b.path.LastIndexOf('/') + 1);
                    list.Add(new InputControl(control) { path = "/" + b.path.Replace("<", "").Replace(">", "") });
                }
                return list;
            }
        }

        /// <summary>The bindings' control names, capitalized, joined by " | ".</summary>
        public string GetBindingDisplayString()
        {
            var names = new List<string>();
            foreach (var c in controls)
                names.Add(c.name.Length > 0 ? char.ToUpperInvariant(c.name[0]) + c.name.Substring(1) : c.name);
            return string.Join(" | ", names);
        }

        private void Raise(Action<CallbackContext> handlers, InputActionPhase p)
        {
            phase = p;
            handlers?.Invoke(new CallbackContext { m_Action = this, m_Phase = p, m_Control = activeControl });
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            if (m_Value == null) return default;
            if (m_Value is TValue t) return t;
            if (m_Value is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(TValue)))
                return (TValue)Convert.ChangeType(m_Value, typeof(TValue));
            return default;
        }

        public bool IsPressed() { return m_Pressed; }
        public bool WasPressedThisFrame() { return m_PressTick == InputFrame.tick; }
        public bool WasReleasedThisFrame() { return m_ReleaseTick == InputFrame.tick; }
    }

    /// <summary>A named set of actions. Looking up an action it lacks adds one by that name (the project's action data is not here).</summary>
    public class InputActionMap
    {
        public InputActionMap(string name = null) { this.name = name ?? ""; }
        public string name { get; }
        public InputActionAsset asset { get; internal set; }
        private readonly List<InputAction> m_Actions = new List<InputAction>();
        public bool enabled { get; private set; }

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            var action = new InputAction(name, type, binding) { actionMap = this };
            m_Actions.Add(action);
            if (enabled) action.Enable();
            return action;
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            foreach (var a in m_Actions)
                if (string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase)) return a;
            return AddAction(actionNameOrId);
        }

        public void Enable() { enabled = true; foreach (var a in m_Actions) a.Enable(); }
        public void Disable() { enabled = false; foreach (var a in m_Actions) a.Disable(); }
    }

    /// <summary>The action maps. Looking up a map it lacks adds one by that name (the project's action data is not here).</summary>
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> m_Maps = new List<InputActionMap>();
        private bool m_Enabled;

        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap(name) { asset = this };
            m_Maps.Add(map);
            if (m_Enabled) map.Enable();
            return map;
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            foreach (var m in m_Maps)
                if (string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase)) return m;
            return AddActionMap(nameOrId);
        }

        public void Enable() { m_Enabled = true; foreach (var m in m_Maps) m.Enable(); }
        public void Disable() { m_Enabled = false; foreach (var m in m_Maps) m.Disable(); }
    }

    /// <summary>
    /// Holds the actions; on enable it enables the default map, or every map when none is named.
    /// Switching the control scheme sends OnControlsChanged to the object's components.
    /// </summary>
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private InputActionAsset m_Actions;
        [SerializeField] private string m_DefaultActionMap;
        private InputActionMap m_CurrentActionMap;

        public InputActionAsset actions
        {
            get { return m_Actions ??= ScriptableObject.CreateInstance<InputActionAsset>(); }
            set { m_Actions = value; m_CurrentActionMap = null; }
        }

        public string currentControlScheme { get; private set; }

        public bool SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            if (currentControlScheme == controlScheme) return true;
            currentControlScheme = controlScheme;
            gameObject.SendMessage("OnControlsChanged", this, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        private void OnEnable()
        {
            if (m_CurrentActionMap == null && !string.IsNullOrEmpty(m_DefaultActionMap))
                m_CurrentActionMap = actions.FindActionMap(m_DefaultActionMap);
            if (m_CurrentActionMap != null) m_CurrentActionMap.Enable();
            else actions.Enable();
        }

        private void OnDisable()
        {
            if (m_CurrentActionMap != null) m_CurrentActionMap.Disable();
            else actions.Disable();
        }
    }
}
