/*
 * Shows a text label with a sprite whose position and alpha tweens restart whenever the object is
 * enabled.
 */
using UnityEngine;

public class KeyUseEffectMgr : MonoBehaviour {
    public UISprite sprite;
    public UILabel label;

	void Start () {
	
	}

    public void show(string str)
    {
        label.text = str;
        // Activation triggers OnEnable to replay the tweens; if already active, only the label
        // text changes.
        this.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        TweenPosition twp = sprite.gameObject.GetComponent<TweenPosition>();
        TweenAlpha twa    = sprite.gameObject.GetComponent<TweenAlpha>();
        // Resetting first makes each showing start from the tween's initial values.
        twp.ResetToBeginning();
        twp.PlayForward();

        twa.ResetToBeginning();
        twa.PlayForward();
    }
}
