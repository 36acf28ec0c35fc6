// Stand-in for the Unity engine (the host, not rebuilt): plain position, rotation and scale, no hierarchy maths.
namespace UnityEngine {
    public class Transform : Component {

        public Vector3 position;

        public Quaternion rotation = new Quaternion(0f, 0f, 0f, 1f);

        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent;

        public Quaternion localRotation {
            get { return rotation; }
            set { rotation = value; }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) {
            rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }
    }
}
