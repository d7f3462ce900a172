/*
 * Creates a copy of a given GameObject at a position and rotation; the copy is neither kept nor
 * returned.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Obnelio.Generics;

public class PopupController : EventDispatcher {
	
	public PopupController() {
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void ShowPopup(GameObject obj, Vector3 position, Quaternion rotation) {
		GameObject go = (GameObject)MonoBehaviour.Instantiate(obj, position, rotation);
	}

}
