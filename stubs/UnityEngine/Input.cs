// Stand-in of Unity's Input: the mouse is where the host puts it (SetMouse), its left button pressed or released one frame at a time (a press over a 2D collider sends OnMouseDown, then OnMouseDrag each frame it stays down and OnMouseUp on release, to the same scripts); one finger where the host puts it (SetTouch).
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        internal Touch(Vector2 position, TouchPhase phase) { this.position = position; this.phase = phase; }
        public Vector2 position { get; }
        public TouchPhase phase { get; }
    }

    public static class Input
    {
        static bool s_Held, s_Down, s_Up, s_Next;
        static bool s_Touching, s_TouchNext;
        static Touch[] s_Touches = new Touch[0];
        static MonoBehaviour[] s_Pressed = new MonoBehaviour[0];

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static Touch GetTouch(int index) => index < s_Touches.Length ? s_Touches[index] : throw new System.ArgumentException("Index out of bounds.");

        /// <summary>The host's mouse: moves the pointer to a screen point now; from the next frame on the left button is held while down. The frame it goes down reports GetMouseButtonDown, the frame it goes up GetMouseButtonUp.</summary>
        public static void SetMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            s_Next = down;
        }

        /// <summary>The host's finger: from the next frame one touch at a screen point, Began the frame it goes down, then Moved or Stationary, Ended the frame it lifts. As in Unity, the mouse follows it (SetMouse).</summary>
        public static void SetTouch(Vector2 position, bool down)
        {
            SetMouse(position, down);
            s_TouchNext = down;
        }

        // The frame loop's: at the start of each frame, and on reset.
        internal static void NextFrame()
        {
            Vector2 at = mousePosition;
            TouchPhase phase = !s_TouchNext ? TouchPhase.Ended : !s_Touching ? TouchPhase.Began : at.Equals(s_Touches[0].position) ? TouchPhase.Stationary : TouchPhase.Moved;
            s_Touches = s_TouchNext || s_Touching ? new[] { new Touch(at, phase) } : new Touch[0];
            s_Touching = s_TouchNext;
            s_Down = s_Next && !s_Held;
            s_Up = !s_Next && s_Held;
            s_Held = s_Next;
            if (s_Down) s_Pressed = PressedScripts();
            foreach (var mb in s_Pressed) if (mb.isActiveAndEnabled) EngineLoop.Send(mb, s_Down ? "OnMouseDown" : s_Held ? "OnMouseDrag" : "OnMouseUp");
            if (!s_Held) s_Pressed = new MonoBehaviour[0];
        }

        // As Unity does on a press over a collider that the main camera sees: the scripts of the 2D collider under the pointer get OnMouseDown, then OnMouseDrag while the button stays down and OnMouseUp on release (wherever the pointer is).
        static MonoBehaviour[] PressedScripts()
        {
            Camera camera = Camera.main;
            RaycastHit2D hit = camera != null ? Physics2D.Raycast(camera.ScreenToWorldPoint(mousePosition), Vector2.zero) : default;
            return hit ? System.Array.FindAll(hit.collider.GetComponents<MonoBehaviour>(), mb => mb.isActiveAndEnabled) : new MonoBehaviour[0];
        }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            s_Held = s_Down = s_Up = s_Next = s_Touching = s_TouchNext = false;
            s_Touches = new Touch[0];
            s_Pressed = new MonoBehaviour[0];
        }
    }
}
