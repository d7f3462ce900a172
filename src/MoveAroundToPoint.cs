/*
 * Moves an object around a circle of the given radius about (centerX, centerY) in local space. The
 * circle lies in the XY plane, or in XZ when isVertical is false.
 */
using UnityEngine;

public class MoveAroundToPoint : MonoBehaviour {
	
	readonly float _twoPI = Mathf.PI * 2;

	public float radius = 1.5f;
	public float angleStep = 0.9f;

	public float currentAngle = 0;
	public float centerX;
	public float centerY;
	public bool isVertical = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 v;

		currentAngle -= angleStep;
		// currentAngle counts whole turns because it is multiplied by 2π. An angleStep of 0.25
		// moves a quarter circle each frame, and the step is not scaled by frame time.
		float x = Mathf.Cos(currentAngle * _twoPI) * radius + centerX;
		float y = Mathf.Sin(currentAngle * _twoPI) * radius + centerY;

		v = transform.localPosition;
		v.x = x;

		if (isVertical)
			v.y = y;
		else
			v.z = y;
		
		transform.localPosition = v;
	}

	public void SetProperties(float centerX, float centerY, float radius, float angleStep, bool isVertical)
	{
		this.centerX = centerX;
		this.centerY = centerY;
		this.radius = radius;
		this.angleStep = angleStep;
		this.isVertical = isVertical;
	}
}
