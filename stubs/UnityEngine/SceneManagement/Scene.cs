// Stand-in for the Unity engine (the host, not rebuilt): the one scene that Engine runs.
namespace UnityEngine.SceneManagement {
    public struct Scene {

        public int buildIndex { get; }
    }
}
