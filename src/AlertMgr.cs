using UnityEngine;

/// <summary>
/// Popup with a localised title, message and one or two buttons. Its container is active only while
/// shown.
/// </summary>
public class AlertMgr : MonoBehaviour {
	public delegate void ClickDelegate();

	public SL_NGUILabel title;
	public SL_NGUILabel message;
	public GameObject okButton;
	public GameObject cancelButton;
	public SL_NGUILabel okLabel;
	public SL_NGUILabel cancelLabel;

	// One button when btn2 is null
	public void show(string titleKey, string msgKey, ClickDelegate btn1, ClickDelegate btn2 = null, string btn1Key = "OK", string btn2Key = "CANCEL") {
		SetKey(title, titleKey);
		SetKey(message, msgKey);
		SetKey(okLabel, btn1Key);
		SetKey(cancelLabel, btn2Key);
		UIEventListener.Get(okButton).onClick = delegate(GameObject go) {
			if(btn1 != null) btn1();
		};
		UIEventListener.Get(cancelButton).onClick = delegate(GameObject go) {
			if(btn2 != null) btn2();
		};
		cancelButton.SetActive(btn2 != null);
		gameObject.SetActive(true);
	}

	public void hide() {
		gameObject.SetActive(false);
	}

	void SetKey(SL_NGUILabel label, string key) {
		label.localizedKey = key;
		label.Notify();
	}
}
