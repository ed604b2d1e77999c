using UnityEngine;

/// <summary>
/// The key counter at the top of the select screens: spending a key, the free-key gift and the
/// no-key warning.
/// </summary>
public class BMUIManager : MonoBehaviour {
	public UILabel keyLabel;
	public KeyUseEffectMgr keyEffect;
	public UITweener keyLockTween;		// Shakes the key when there is none
	public int rewordKeyCount = 1;		// Keys given for watching an ad

	void Start () {
		keyLabel.text = DataUtil.GetKey().ToString();
	}

	public void useKey() {
		AddKey(-1);
	}

	public void keyLock() {
		keyLockTween.ResetToBeginning();
		keyLockTween.PlayForward();
	}

	public void RewordBM(GameObject guiRoot) {
		AddKey(rewordKeyCount);
	}

	void AddKey(int count) {
		int key = DataUtil.GetKey() + count;
		DataUtil.SetKey(key);
		keyLabel.text = key.ToString();
		keyEffect.show((count > 0 ? "+" : "") + count);
	}
}
