/*
 * A character controller entering this trigger picks up bullet id, and SBGameManager drops that
 * spawn point.
 */
using UnityEngine;

public class BulletSpawn : MonoBehaviour {

	public int id;

	void OnTriggerEnter (Collider other)
	{
		SBCharacterController ctrl = other.gameObject.GetComponent<SBCharacterController> ();
		if (ctrl != null) {
			Debug.Log ("Get bullet " + other.name);
			ctrl.PickBullet(id);
			SBGameManager.GetInstance().spawnPoints.Remove(id);
		}
	}
}
