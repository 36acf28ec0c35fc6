// Stand-in for the Unity engine (the host, not rebuilt): a script; Engine calls its Start and Update by name.
namespace UnityEngine {
    public class MonoBehaviour : Component {
    }
}
