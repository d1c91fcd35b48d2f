// Stand-in of Unity's Input: the mouse is where the host puts it (SetMouse), its left button pressed or released one frame at a time; no touches.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        static bool s_Held, s_Down, s_Up, s_Next;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new System.ArgumentException("Index out of bounds.");

        /// <summary>The host's mouse: moves the pointer to a screen point now; from the next frame on the left button is held while down. The frame it goes down reports GetMouseButtonDown, the frame it goes up GetMouseButtonUp.</summary>
        public static void SetMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            s_Next = down;
        }

        // The frame loop's: at the start of each frame, and on reset.
        internal static void NextFrame()
        {
            s_Down = s_Next && !s_Held;
            s_Up = !s_Next && s_Held;
            s_Held = s_Next;
        }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            s_Held = s_Down = s_Up = s_Next = false;
        }
    }
}
