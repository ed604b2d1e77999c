using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the camera it sits on while isShake is set (the escape after a clear).
/// </summary>
public class CameraShake : MonoBehaviour {
	public bool isShake;
	public float amount = 3f;

	public IEnumerator ShakeAction() {
		isShake = true;
		Vector3 last = Vector3.zero;
		while(isShake) {
			Vector3 offset = new Vector3((Random.value - 0.5f) * amount, (Random.value - 0.5f) * amount, 0);
			transform.localPosition = transform.localPosition - last + offset;
			last = offset;
			yield return null;
		}
		transform.localPosition = transform.localPosition - last;
	}
}
