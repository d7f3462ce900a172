/*
 * A singleton event dispatcher that also creates and removes a "Disabler" object. It holds at most
 * one at a time and destroys any previous one before making a new one.
 */
using UnityEngine;
using Obnelio.Generics;

public class GlobalDispatcher : EventDispatcher {
	private static GlobalDispatcher __instance;

	GameObject tmp;

	public static GlobalDispatcher GetInstance () {
		return __instance;
	}

	void Awake () {
		// The first instance to wake keeps the singleton; later ones do not replace it.
		if (__instance == null) {
			__instance = this;
		}
	}

	public void Enable () {
		if (tmp == null) return;

		Destroy (tmp);
		tmp = null;
	}

	public GameObject Disable (bool loading, Vector3 pos) {
		if (tmp != null) {
			Destroy (tmp);
		}

		tmp = DisplayController.GetInstance().Instantiate("Disabler");
		tmp.transform.position = pos;

		// With loading false the Disabler is shown without its Circle child.
		if (!loading) {
			tmp.transform
			.FindChild("Circle").gameObject.SetActive(false);
		}
		
		return tmp;
	}

	public GameObject Disable (bool loading = true) {
		if (tmp != null) {
			Destroy (tmp);
		}

		tmp = DisplayController.GetInstance().Instantiate("Disabler");
		if (!loading) {
			tmp.transform
			.FindChild("Circle").gameObject.SetActive(false);
		}
		return tmp;
	}
}
