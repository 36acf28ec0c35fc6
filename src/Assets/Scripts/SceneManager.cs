using UnityEngine.SceneManagement;

public static class SceneManager {

    public static void ResetScene() {
        Scene scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene.buildIndex);
    }
}
