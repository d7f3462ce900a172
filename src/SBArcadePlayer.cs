/*
 * Holds the PlayerData that ArcadeManager assigns to each spawned character.
 */
using UnityEngine;

public class SBArcadePlayer : MonoBehaviour {

	public PlayerData data;

	void Start ()
	{
	}

	void Update ()
	{
	}
}
