// Stand-in for the Unity engine (the host, not rebuilt): the stand-in has one scene, which the host builds.
namespace UnityEngine.SceneManagement {
    public static class SceneManager {

        public static Scene GetActiveScene() {
            return new Scene();
        }

        // At the end of this frame Engine destroys every object of the scene and builds the scene again.
        public static void LoadScene(int sceneBuildIndex) {
            Engine.loadPending = true;
        }
    }
}
