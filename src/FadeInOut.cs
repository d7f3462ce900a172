using UnityEngine;

/// <summary>
/// Both methods are empty, so attaching this changes nothing.
/// </summary>
public class FadeInOut : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
