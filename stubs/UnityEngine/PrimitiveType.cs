// Stand-in for the Unity engine (the host, not rebuilt): the primitives GameObject.CreatePrimitive makes.
namespace UnityEngine {
    public enum PrimitiveType {
        Cube
    }
}
