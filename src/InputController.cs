using UnityEngine;

/// <summary>
/// Reads the player's controls from the engine's input: arrows or WASD move, the left mouse
/// button or J throws, K held with a throw makes it a super, left Shift runs, Space jumps and
/// Tab switches to the next fighter of the team (offline only).
/// </summary>
public class InputController : MonoBehaviour {
	public bool isShoot {
		get { return Input.GetMouseButton(0) || Input.GetKey(KeyCode.J); }
	}

	public bool isSpecial {
		get { return Input.GetKey(KeyCode.K); }
	}

	public bool isRun {
		get { return Input.GetKey(KeyCode.LeftShift); }
	}

	public bool isJump {
		get { return Input.GetKey(KeyCode.Space); }
	}

	public bool isSwitch {
		get { return Input.GetKeyDown(KeyCode.Tab); }
	}

	public float vertical {
		get { return Input.GetAxis("Vertical"); }
	}

	public float horizontal {
		get { return Input.GetAxis("Horizontal"); }
	}
}
