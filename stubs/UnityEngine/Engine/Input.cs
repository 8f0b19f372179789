// Stand-in for Unity's Input, KeyCode, Touch, Gyroscope, SystemInfo and NetworkReachability: not Unity, only what the game's scripts call.
// The host sets the state (Host.MousePosition, SetMouseButton, SetKey, Touches); Down/Up are the
// changes since the previous frame, taken by BeginFrame at the start of each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space = 32, A = 97, D = 100, G = 103, H = 104, R = 114, S = 115, W = 119,
        DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 rotationRate;
    }

    public static class Input
    {
        // Held now (set by the host at any time) and as seen by this frame; presses and releases are
        // gathered between frames, so a click set between two frames still gives its Down and Up.
        static readonly bool[] held = new bool[3], frameHeld = new bool[3], pressed = new bool[3], released = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), frameKeys = new HashSet<KeyCode>(), keyPressed = new HashSet<KeyCode>(),
            keyReleased = new HashSet<KeyCode>(), keyDown = new HashSet<KeyCode>(), keyUp = new HashSet<KeyCode>();

        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Vector3 mousePosition => Host.MousePosition;
        public static int touchCount => Host.Touches?.Count ?? 0;
        public static Touch GetTouch(int index) => Host.Touches[index];

        public static bool GetMouseButton(int button) => frameHeld[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKey(KeyCode key) => frameKeys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keyDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keyUp.Contains(key);

        // Host.SetMouseButton and Host.SetKey call these.
        internal static void SetButton(int button, bool value)
        {
            if (held[button] != value)
                (value ? pressed : released)[button] = true;
            held[button] = value;
        }

        internal static void SetKey(KeyCode key, bool value)
        {
            if (value ? keys.Add(key) : keys.Remove(key))
                (value ? keyPressed : keyReleased).Add(key);
        }

        // Host.Frame calls this before any Update of the frame.
        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                frameHeld[i] = held[i];
                down[i] = pressed[i];
                up[i] = released[i];
                pressed[i] = released[i] = false;
            }
            Take(frameKeys, keys, null);
            Take(keyDown, keyPressed, keyPressed);
            Take(keyUp, keyReleased, keyReleased);
        }

        static void Take(HashSet<KeyCode> to, HashSet<KeyCode> from, HashSet<KeyCode> clear)
        {
            to.Clear();
            to.UnionWith(from);
            clear?.Clear();
        }

        // Host.Reset calls this: nothing held, no edges.
        internal static void Clear()
        {
            foreach (bool[] a in new[] { held, frameHeld, pressed, released, down, up })
                Array.Clear(a);
            foreach (HashSet<KeyCode> k in new[] { keys, frameKeys, keyPressed, keyReleased, keyDown, keyUp })
                k.Clear();
            gyro.enabled = false;
            gyro.rotationRate = Vector3.zero;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class SystemInfo
    {
        public static bool supportsGyroscope => false;
        public static string deviceModel => "PC";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }
}
