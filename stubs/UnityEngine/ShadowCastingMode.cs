// Stand-in for the Unity engine (the host, not rebuilt; nothing is rendered): whether a renderer casts shadows.
namespace UnityEngine.Rendering {
    public enum ShadowCastingMode {
        Off
    }
}
