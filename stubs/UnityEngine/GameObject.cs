// Stand-in for the Unity engine (the host, not rebuilt): a GameObject of the scene and its components.
using System.Collections.Generic;

namespace UnityEngine {
    public class GameObject : Object {

        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; } = true;

        public GameObject() {
            name = "GameObject";
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public static GameObject CreatePrimitive(PrimitiveType type) {
            GameObject primitive = new GameObject();
            primitive.name = type.ToString();
            primitive.AddComponent<MeshRenderer>();
            primitive.AddComponent<BoxCollider>();
            return primitive;
        }

        public void SetActive(bool value) {
            activeSelf = value;
        }

        public T GetComponent<T>() {
            foreach (Component component in components) {
                if (component is T match) {
                    return match;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Clone() {
            GameObject copy = new GameObject();
            copy.name = name + "(Clone)";
            copy.activeSelf = activeSelf;
            copy.components.Clear();
            foreach (Component component in components) {
                copy.components.Add(component.CloneTo(copy));
            }
            copy.transform = copy.GetComponent<Transform>();
            return copy;
        }
    }
}
