using UnityEngine;

/// <summary>
/// Added to a carried domino that is dropped off an edge. Reports once where it lands: on a ground
/// (true, with the ground) or anywhere else (false).
/// </summary>
public class MoveDominoDetect : MonoBehaviour {
	public delegate void EnterDelegate(bool isGround, GameObject ground);
	public EnterDelegate enterDel;

	void OnCollisionEnter(Collision other) {
		Report(other.gameObject.CompareTag("Ground"), other.gameObject);
	}

	void FixedUpdate() {
		// Fell out of the map, as StickControl counts it
		if(transform.localPosition.y < -5 * 10) {
			Report(false, null);
		}
	}

	void Report(bool isGround, GameObject ground) {
		if(enterDel == null) {
			return;
		}
		EnterDelegate del = enterDel;
		enterDel = null;
		Destroy(this);
		del(isGround, ground);
	}
}
