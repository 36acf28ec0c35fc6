// Stand-in for the Unity engine (the host, not rebuilt): every frame of Engine lasts 1/60 s.
namespace UnityEngine {
    public static class Time {

        public static float deltaTime {
            get { return 1f / 60f; }
        }
    }
}
