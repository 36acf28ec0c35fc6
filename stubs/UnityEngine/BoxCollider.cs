// Stand-in for the Unity engine (the host, not rebuilt; there is no physics): a box collider.
namespace UnityEngine {
    public class BoxCollider : Component {
    }
}
