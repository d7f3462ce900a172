/*
 * Steers a legacy particle emitter's snowflakes each frame after the other updates. Their
 * horizontal drift follows the mouse, and particles wrap sideways or expire once they fall below
 * -maxY.
 */
using UnityEngine;

public class SnowFlakesController : MonoBehaviour
{
	public float maxY = 1.1f;
	void Awake () {
		
	}
	void Start () 
	{
		
	}
	void LateUpdate()
	{
		//MOVIMIENTO EN EL EJE X
		//---------------------------------------------------
		float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x - Camera.main.transform.position.x;
		
		if(x < -1) x = -1;
		if(x > 1) x = 1;
		// Example: a mouse 0.4 world units right of the camera gives x = 1.0; offsets beyond ±1
		// are clamped, so the velocity stays within ±2.5.
		x *= 2.5f;
		//---------------------------------------------------
		particleEmitter.localVelocity = new Vector3(x,0,0);
		
		//MOVIMIENTO EN EL EJE Y
		//---------------------------------------------------
		bool redo = false;
		bool refresh = false;
		Particle[] particles = particleEmitter.particles;
		int maxParticles = particles.Length;
		
		for (int i = 0; i < maxParticles; i++)
		{
			redo = false;

			Vector3 vec = particles[i].position;
			
			// A particle past either edge at ±2 is moved to the opposite edge, so flakes wrap
			// around.
			if (vec.x < -2)
			{
				vec.x = 2;
				redo = true;
			}
			else if(vec.x > 2) 
			{
				vec.x = -2;
				redo = true;
			}
			
			if(vec.y < -maxY)
			{
				redo = true;
				// Zero energy ends the particle's life, so the emitter can replace it.
				particles[i].energy = 0.0f;
			}
			
			if(redo)
			{
				particles[i].position = vec;
				refresh = true;
			}
		}
		
		// Written back only when at least one particle was wrapped or expired.
		if (refresh)
		{
			particleEmitter.particles = particles;
		}
	}
}
