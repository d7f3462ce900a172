/*
 * Moves an object along its own up or right axis at speed units per second. It reverses direction
 * whenever its distance from origin exceeds range.
 */
using UnityEngine;


public class BackAndForth : MonoBehaviour 
{
	public bool isVertical;

	Space _space = Space.Self;
	int _dir = 1;

	public Vector3 origin = Vector3.zero;
	public float range = 1;
	public float speed = 1;

	public Space space {
		get {
			return _space;
		}
		// Setting space reads origin again from the current position, in local or world
		// coordinates to match. A change made mid-swing therefore moves the centre of the motion.
		set {
			_space = value;
			SetOrigin();
		}
	}

	private void SetOrigin() {
		if (_space == Space.Self)
			origin = transform.localPosition;
		else
			origin = transform.position;
	}
	
	// Use this for initialization
	void Start () 
	{
		SetOrigin();
	}

	// Update is called once per frame
	void Update()
	{
		float d = 0;

		if (isVertical)
			transform.Translate(transform.up * speed * Time.deltaTime * _dir , Space.World);
		else
			transform.Translate(transform.right * speed * Time.deltaTime * _dir , Space.World);
	
		if (space == Space.Self)
			d = Vector3.Distance(origin, transform.localPosition);
		else
			d = Vector3.Distance(origin, transform.position);

		if (d > range) {
			_dir *= -1;
		}


	}
}
