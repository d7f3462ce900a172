/*
 * Enums for shot action variants and a character's movement or shooting state.
 */
using UnityEngine;
using Obnelio.Generics;

public enum SBAction {
	None,

	Shoot,
	Shoot1,
	Shoot2,
	Shoot3,
	Shoot1b,
	Shoot2b,
	Shoot3b
}

public enum SBCharacterState {
	Idle,
	Walking,
	Trotting,
	Running,
	Jumping,
	Shooting,
	Dead
}
