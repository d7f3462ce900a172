/*
 * Starts a one-second white camera fade each time a level finishes loading.
 */
using UnityEngine;

public class SceneLoaded : MonoBehaviour
{
	void OnLevelWasLoaded(int level) 
	{
		CameraFade.StartAlphaFade(Color.white, true, 1.0f);
	}
}
