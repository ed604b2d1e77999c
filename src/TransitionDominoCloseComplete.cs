using UnityEngine;

// Scene Changing for Domino Close Transition
public class TransitionDominoCloseComplete : MonoBehaviour {
	public string sceneName;

	void OnTransitionStart () {
	}
	/// <summary>
	/// Runs when the close transition finishes; sceneName must name a scene included in the build.
	/// </summary>
	void OnTransitionComplete () {
		Application.LoadLevel(sceneName);
	}
}
