/*
 * Swings each background lighting object back and forth around z, with a random speed per object
 * and opposite angle ranges for the first two objects and the rest.
 */
using UnityEngine;

public class MenuBG : MonoBehaviour 
{
    public GameObject[] lightings;
	public int[] dirs;
	public float[] speeds;
	
    void Start ()
    {
		int count = lightings.Length;

		dirs = new int[count];
		speeds = new float[count];

		for(int i = 0; i < count; i ++)
		{
			GameObject lighting = lightings[i];

			speeds[i] = Random.Range(0.1f, 0.2f);
			if(i < 2)
			{
				dirs[i] = 1;

				lighting.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(-5, -20)));
			}
			else
			{
				dirs[i] = -1;

				lighting.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(5, 30)));
			}
		}
    }

    void Update()
    {
		int count = lightings.Length;
		for(int i = 0; i < count; i ++)
		{
			GameObject lighting = lightings[i];

			Vector3 value = lighting.transform.localRotation.eulerAngles;

			if(i < 2)
			{
				// Euler z reads 0-360, so the first two swing between about 330 and 360 (-30 to
				// 0), because wrapping past 360 to near 0 flips them back; the rest swing between
				// 0 and about 40 the same way.
				if(value.z < 330)
				{
					dirs[i] *= -1;
				}
			}
			else
			{
				if(value.z > 40)
				{
					dirs[i] *= -1;
				}
			}

			lighting.transform.Rotate(new Vector3(0, 0, dirs[i]) * speeds[i], Space.Self);
		}
	}
}
