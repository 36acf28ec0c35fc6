// Stand-in for the Unity engine's player loop (the host, not rebuilt; not a Unity API): the host hands it
// the code that builds its scene, as Unity's scene file would, then runs the scene a frame a call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {

        internal static readonly List<GameObject> scene = new List<GameObject>();

        internal static bool loadPending;

        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

        private static Action buildScene;

        public static void LoadScene(Action build) {
            buildScene = build;
            Load();
        }

        // Each script on an active object gets its Start once, before its first Update.
        public static void RunFrame() {
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours) {
                if (started.Add(behaviour)) {
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours) {
                if (behaviour.gameObject.activeSelf) {
                    Call(behaviour, "Update");
                }
            }
            Input.EndFrame();
            if (loadPending) {
                Load();
            }
        }

        private static void Load() {
            loadPending = false;
            scene.Clear();
            started.Clear();
            buildScene();
        }

        private static void Call(MonoBehaviour behaviour, string method) {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null) {
                info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }
}
