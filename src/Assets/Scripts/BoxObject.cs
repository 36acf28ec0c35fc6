using UnityEngine;

public class BoxObject : MonoBehaviour {
}
