// Stand-in for the Unity engine (the host, not rebuilt): the mouse, as the host presses and moves it.
namespace UnityEngine {
    public static class Input {

        public static Vector3 mousePosition;

        private static readonly bool[] pressed = new bool[3];

        private static readonly bool[] released = new bool[3];

        public static bool GetMouseButtonDown(int button) {
            return pressed[button];
        }

        public static bool GetMouseButtonUp(int button) {
            return released[button];
        }

        // The host's part: a press or release counts in the next frame only.
        public static void PressMouseButton(int button) {
            pressed[button] = true;
        }

        public static void ReleaseMouseButton(int button) {
            released[button] = true;
        }

        internal static void EndFrame() {
            System.Array.Clear(pressed);
            System.Array.Clear(released);
        }
    }
}
