using UnityEngine;

public class Rotating : MonoBehaviour
{
	public float speed = 1;

	public Vector3 axis = Vector3.up;
	public Space space = Space.Self;
	
	// Update is called once per frame
	void Update () {
		// speed is degrees per frame, so the spin rate follows the frame rate.
		transform.Rotate (axis, speed, space);
	}
}
