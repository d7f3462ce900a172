/*
 * Singleton that clears sound effects, calls Disable(false) on the dispatcher, then loads the
 * level once a white fade of delay seconds completes.
 */
using UnityEngine;

public class SceneController
{
	private static SceneController __instance;
	
	private string currentScene = string.Empty;
	
	public static SceneController getInstance()
	{
		if (__instance == null)
		{
			__instance = new SceneController();
		}
		return __instance;
	}
	
	public void SetScene(string name, float delay = 1f)
	{
		SfxController.GetInstance().Clear();
		GlobalDispatcher.GetInstance().Disable(false);
		CameraFade.StartAlphaFade(Color.white, false, delay, 0f , ()=>{
			Application.LoadLevel(name);
		});
		
		// Set when the fade starts, before loading; the index overload leaves it unchanged.
		currentScene = name;
	}
	
	public void SetScene(int index, float delay = 1f)
	{
		SfxController.GetInstance().Clear();
		GlobalDispatcher.GetInstance().Disable(false);
		CameraFade.StartAlphaFade(Color.white, false, delay, 0f , ()=>{
			Application.LoadLevel(index);
		});
	}
}
