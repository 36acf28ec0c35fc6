using UnityEngine;

public class SoundObject : MonoBehaviour {

    public float timer;

    private void Update() {
        timer -= Time.deltaTime;
        if (timer <= 0f) {
            gameObject.SetActive(false);
        }
    }
}
