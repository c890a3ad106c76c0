using UnityEngine;

public class AutoRotate : MonoBehaviour {
	public float rotationSpeed = 0.0f;
	// Update is called once per frame
	void Update () {
		// The angle is applied per frame, so the spin rate follows the frame rate.
		transform.Rotate(0f,0f,rotationSpeed);
	}
}
