// Stand-in for the Unity engine (the host, not rebuilt; nothing is rendered): how a mesh would be drawn.
using UnityEngine.Rendering;

namespace UnityEngine {
    public class MeshRenderer : Component {

        public ShadowCastingMode shadowCastingMode;

        public Material material;
    }
}
