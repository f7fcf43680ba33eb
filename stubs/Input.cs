// Stand-in for the engine's Input: mouse, wheel and keys fed by the host through Engine; never any touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static Vector3 mousePos = new Vector3(512, 384, 0), lastFramePos = new Vector3(512, 384, 0);
        internal static float wheel;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool down, up;

        internal static void FeedMouse(bool press)
        {
            if (press) down = true;
            else up = true;
        }

        internal static void EndFrame()
        {
            down = up = false;
            wheel = 0;
            keysDown.Clear();
            lastFramePos = mousePos;
        }

        internal static void Reset()
        {
            EndFrame();
            mousePos = lastFramePos = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }

        public static Vector3 mousePosition => mousePos;
        /// <summary>
        /// Only button 0 ever reports a press here, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return mousePos.x - lastFramePos.x;
                case "Mouse Y": return mousePos.y - lastFramePos.y;
                case "Mouse ScrollWheel": return wheel;
                case "Horizontal": case "Vertical": return 0f;   // no held-key feed
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        /// <summary>
        /// Always 0 with an empty touches array, where Unity counts the fingers on the screen.
        /// </summary>
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new IndexOutOfRangeException("Index out of bounds: no touches");
    }
}
