using UnityEngine;

public class FlatTreeController : MonoBehaviour {
	private Transform cameraTrans;
	// Use this for initialization
	void Start () {
		// The cached transform means Camera.main must exist when Start runs.
		cameraTrans = Camera.main.transform;  //cache the transform of the main camera
	}

	// Update is called once per frame
	void Update () {
		// always face the tree towards the main camera
		transform.eulerAngles = new Vector3(0, cameraTrans.eulerAngles.y + 90, 0);
	}
}
