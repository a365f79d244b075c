// Stand-in of the Unity engine (UnityEngine.Input, Screen): a key is down only for the frame after the host presses it
// (Engine.PressKey), no mouse button is down, no finger touches the screen, and the sensors read as a device lying
// still. The screen has a fixed size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, LeftControl = 306
    }

    /// <summary>The gyroscope of a device lying still, face up.</summary>
    public class Gyroscope
    {
        public bool enabled { get; set; }
        public float updateInterval { get; set; } = 0.0167f;
        public Quaternion attitude => Quaternion.identity;
        public Vector3 gravity => new Vector3(0f, 0f, -1f);
        public Vector3 rotationRate => Vector3.zero;
        public Vector3 rotationRateUnbiased => Vector3.zero;
        public Vector3 userAcceleration => Vector3.zero;
    }

    public static class Input
    {
        static readonly Gyroscope gyroscope = new Gyroscope();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Gyroscope gyro => gyroscope;
        public static int touchCount => 0;
        public static Touch[] touches => Array.Empty<Touch>();
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool mousePresent => false;

        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKey(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static float GetAxis(string axisName) => 0f;
        public static string[] GetJoystickNames() => Array.Empty<string>();

        internal static void Press(KeyCode key) => pressed.Add(key);

        /// <summary>A new frame: the keys pressed since the last one are down in it, the others are up.</summary>
        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void ReleaseKeys()
        {
            pressed.Clear();
            down.Clear();
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A fixed portrait phone screen.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 440f;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
}
