using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour {
	public static PlayerManager Instance { get; private set; }

	public Dictionary<int, PlayerData> players = new Dictionary<int, PlayerData>();
	public SBPlayerNetwork me;

	void Awake () {
		Instance = this;
	}

	public SBPlayerNetwork GetRecipient (int id) { return null; }
}
