// Stand-in for the Unity engine (the host, not rebuilt; nothing is rendered): a material.
namespace UnityEngine {
    public class Material : Object {
    }
}
