using UnityEngine;
using Sfs2X;

/// <summary>
/// Keeps the one SmartFox client across scene loads, on an object that is never destroyed.
/// </summary>
public class SmartFoxConnection : MonoBehaviour {
	private static SmartFoxConnection __instance;
	private static SmartFox smartFox;

	public static bool IsInitialized {
		get { return smartFox != null; }
	}

	/// <summary>
	/// Storing a client makes the kept object that disconnects it when the application quits.
	/// </summary>
	public static SmartFox Connection {
		get { return smartFox; }
		set {
			if (__instance == null) {
				__instance = new GameObject("SmartFoxConnection").AddComponent(typeof(SmartFoxConnection)) as SmartFoxConnection;
				DontDestroyOnLoad(__instance.gameObject);
			}
			smartFox = value;
		}
	}

	void OnApplicationQuit() {
		if (smartFox != null && smartFox.IsConnected) {
			smartFox.Disconnect();
		}
	}
}
