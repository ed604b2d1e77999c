using UnityEngine;

/// <summary>
/// The tutorial's point area: the character entering it moves the tutorial on.
/// </summary>
public class PointAreaDetect : MonoBehaviour {
	public _GameManager gameManager;

	void OnTriggerEnter(Collider coll) {
		if(coll.transform.CompareTag("Player")) {
			gameManager.PointTriggerEnter(coll);
		}
	}
}
