// Stand-in for the Unity engine (the host, not rebuilt): a component of a GameObject.
namespace UnityEngine {
    public class Component : Object {

        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal Component CloneTo(GameObject owner) {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }
}
