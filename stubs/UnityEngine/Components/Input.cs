// Plain stand-in for the Unity engine (UnityEngine.Input, Gizmos): not the engine itself.
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    /// <summary>Counts frame-loop ticks so "this frame" input can tell which frame a press belongs to.</summary>
    internal static class InputFrame
    {
        public static int tick;
        static InputFrame() { EngineLoop.Ticked += () => tick++; }
    }

    /// <summary>
    /// The legacy input state: the mouse buttons held (none unless one is set) and the current mouse's position.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<int> s_Held = new HashSet<int>();

        public static bool GetMouseButton(int button) { return s_Held.Contains(button); }

        public static Vector3 mousePosition
        {
            get { return Mouse.current != null ? (Vector3)Mouse.current.position.value : Vector3.zero; }
            set { if (Mouse.current != null) Mouse.current.position.value = value; }
        }
    }

    /// <summary>Scene-view drawing: nothing is drawn; the colour is kept.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
