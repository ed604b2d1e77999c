using UnityEngine;

/// <summary>
/// While isFocus is set, the level camera closes in on zoomObject; otherwise it goes back to where
/// it started.
/// </summary>
public class CameraZoom : MonoBehaviour {
	public bool isFocus;
	public GameObject zoomObject;
	public Camera zoomCamera;
	public Vector3 focusOffset = new Vector3(0, 40, -250);
	public float speed = 3f;
	private Vector3 home;

	void Start () {
		home = zoomCamera.transform.position;
	}

	void Update () {
		Vector3 target = home;
		if(isFocus && zoomObject != null) {
			target = zoomObject.transform.position + focusOffset;
		}
		zoomCamera.transform.position = Vector3.Lerp(zoomCamera.transform.position, target, Time.deltaTime * speed);
	}
}
