using UnityEngine;

// For Market Buying Items
public class StoreGm : MonoBehaviour {
	public GameObject closeBtn;
	public UIScrollView scroll;
	public UIGrid grid;
	// Store Option Items
	public string[] types = {"x 10", "x 35", "x 60", "x 130", "x 750"};
	/// <summary>
	/// Must have one entry per element of types, since both are read with the same index; an empty
	/// entry hides the Sale badge.
	/// </summary>
	public string[] sales = {"", "15%", "20%", "30%", "50%"};
	private NativePluginMgr navtiveMgr;
	void Start() {
		navtiveMgr = GameObject.Find("NativePlugin").GetComponent<NativePluginMgr>();
		UIEventListener.Get(closeBtn).onClick = BtnEvent;
		grid.repositionNow = true;
		// Each Option Item Generation And Set Value
		for(int i = 0; i < types.Length; i++) {
			// Option Items
			GameObject item = NGUITools.AddChild(grid.gameObject, Resources.Load<GameObject>("Prefab/World/StoreItem"));
			// The suffix is the 1-based position, so the five items are named storeItem_1 to
			// storeItem_5. ItemClick recovers that number from the name.
			item.name = "storeItem_" + (i+1);
			UIEventListener.Get(item).onClick = ItemClick;
			// Option ITems Text
			UILabel keyCount = item.transform.FindChild("Key count").GetComponent<UILabel>();	// key Count Text
			UILabel per = item.transform.FindChild("Percent").GetComponent<UILabel>();			// key Cont Sale Percent
			UILabel price = item.transform.FindChild("Price").GetComponent<UILabel>();			// key Price Text
			// Set Price at Google play
			if(NativePluginMgr.MarketPrice != null && NativePluginMgr.MarketPrice.Length == types.Length) {
				price.text = NativePluginMgr.MarketPrice[i];
			} else {
				price.text = "-";
			}
			// Not Sale
			if(sales[i].Equals("")) {
				item.transform.FindChild("Sale").gameObject.SetActive(false);
			}
			// Set Text From Value
			keyCount.text = types[i];
			per.text = sales[i];
		}
		// Set First Position scroll
		scroll.ResetPosition();
	}
	// Store Close Btn Event
	void BtnEvent(GameObject go) {
		MasterAudio.PlaySound("button");
		// Hide
		gameObject.SetActive(false);
	}
	// Store Item Click Event (Buying Items)
	void ItemClick(GameObject go) {
		MasterAudio.PlaySound("button");
		Debug.Log("item click : " + go.name);
		// Get Store Items Value
		string idx = go.name.Split('_')[1];
		navtiveMgr.Purchase(gameObject, idx);
	}
	// Update is called once per frame
	void Update () {
	}
	// Game Pause
	void OnEnable() {
		// Pauses scaled time while the store is open, which also stalls any WaitForSeconds, such
		// as the ad cooldown check. OnDisable sets the scale back to 1, not to the value it had
		// before.
		Time.timeScale = 0;
	}
	// Game Resume
	void OnDisable() {
		Time.timeScale = 1;
	}
}
