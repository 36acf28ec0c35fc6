// Stand-in for the Unity engine (the host, not rebuilt): Object, with the scene's Instantiate, Destroy and FindObjectsOfType.
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {

        public virtual string name { get; set; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            GameObject copy = (original as GameObject).Clone();
            copy.transform.parent = parent;
            return copy as T;
        }

        public static void Destroy(Object obj) {
            if (obj is GameObject gameObject) {
                Engine.scene.Remove(gameObject);
            } else if (obj is Component component) {
                component.gameObject.components.Remove(component);
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            List<T> found = new List<T>();
            foreach (GameObject gameObject in Engine.scene) {
                if (gameObject.activeSelf) {
                    foreach (Component component in gameObject.components) {
                        if (component is T match) {
                            found.Add(match);
                        }
                    }
                }
            }
            return found.ToArray();
        }
    }
}
