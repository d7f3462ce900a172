/*
 * Logs several objects as one space-separated line in the Unity console.
 */
using UnityEngine;

public class Trace {

	public Trace ()
	{
	
	}

	public static void Log (object[] obj)
	{
		Debug.Log (string.Join(" ", obj));
	}
}
