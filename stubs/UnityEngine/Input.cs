// Stand-in for the Unity engine, which is not rebuilt here: the player's input and the screen,
// whose state is what the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>
        /// Axis values by name, such as Horizontal and Vertical.
        /// </summary>
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        /// <summary>
        /// The buttons, keys and mouse buttons held this frame: "Fire1", "Escape", "Mouse0".
        /// </summary>
        public static readonly HashSet<string> Held = new HashSet<string>();

        public static readonly List<Touch> Touches = new List<Touch>();

        public static int touchCount => Touches.Count;

        public static float GetAxis(string axisName)
        {
            float value;
            return Axes.TryGetValue(axisName, out value) ? value : 0;
        }

        public static bool GetButton(string buttonName)
        {
            return Held.Contains(buttonName);
        }

        /// <summary>
        /// The host holds a button for one frame, so a held button was pressed this frame.
        /// </summary>
        public static bool GetButtonDown(string buttonName)
        {
            return GetButton(buttonName);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Held.Contains(key.ToString());
        }

        public static bool GetMouseButton(int button)
        {
            return Held.Contains("Mouse" + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetMouseButton(button);
        }

        public static Touch GetTouch(int index)
        {
            return Touches[index];
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
