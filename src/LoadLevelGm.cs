/*
 * Passes a scene name to the close effect, then activates that effect.
 */
using UnityEngine;

public class LoadLevelGm : MonoBehaviour {
    public SceneEffect close;

	public void LoadLevel(string name){
        close.loadScene(name);
        close.gameObject.SetActive(true);
	}
}
