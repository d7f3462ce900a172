using UnityEngine;

/// <summary>
/// Destroys anything that leaves this trigger volume, including players.
/// </summary>
public class Boundary : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	void OnTriggerExit (Collider other) 
	{
		Debug.Log ("Exit " + other.name);
		Destroy (other.gameObject);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
