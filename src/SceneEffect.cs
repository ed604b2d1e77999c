/*
 * Remembers a scene name, disables every button under the GUI root when a transition starts, and
 * loads that scene once it completes, if one was set.
 */
using UnityEngine;

public class SceneEffect : MonoBehaviour {

	private string sceneName;
	
	public void loadScene(string sceneName){
		this.sceneName = sceneName;
	}
	
	void OnTransitionStart() {
		UIButton[] buttons = GameObject.Find("GUI Root").GetComponentsInChildren<UIButton>();
		Debug.Log("OnTransitionStart");
		foreach(UIButton btn in buttons){
			btn.gameObject.SetActive(false);
		}
    }

    void OnTransitionComplete() {
		if(sceneName != null) Application.LoadLevel(sceneName);
    }

}
