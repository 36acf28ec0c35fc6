using UnityEngine;

public class RingAnimationManager : MonoBehaviour {

    private const float duration = 0.5f;

    private float timer;

    private Vector3 scale;

    public void PlayAnimation() {
        if (timer <= 0f) {
            scale = transform.localScale;
        }
        timer = duration;
    }

    private void Update() {
        if (timer <= 0f) {
            return;
        }
        timer -= Time.deltaTime;
        if (timer <= 0f) {
            transform.localScale = scale;
            return;
        }
        transform.localScale = scale * (1f + Mathf.Sin(timer / duration * Mathf.PI) * 0.5f);
    }
}
