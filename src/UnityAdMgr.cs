using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

// -> UnityAd Advertisement
public class UnityAdMgr : MonoBehaviour {
	// UnityAd Etc.Ready
	private bool isInit = false;
	private bool isShowWaiting = false;
	private bool isTimeCheckStarted = false;
	public static bool isShow = false;

	// UI Btn initial
	private GameObject giftBtn;
	// Button Interval
	private long adTerm = Constants.AdTerm * 60 * 1000;	// AdTime Setting (min)
	private bool giftVisible = true;
	public static long adViewTime = 0;  // Ad Time Delay After TimeStamp
	private static readonly System.DateTime Jan1st1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);	// UTC Begin

	void Awake() {
		// Keep When OtherScene
		DontDestroyOnLoad(gameObject);
	}
	
	// Called From GM Scene
	public void sceneChanged() {
		// This object survives scene loads, so Unity calls Start only once. Calling it again finds
		// the gift button in the new scene and reloads the saved view time; the one time check
		// already running goes on with them.
		Start();
	}
	
	void Start () {
		adViewTime = DataUtil.GetAdViewTime();
		Debug.Log("adViewTime:" + adViewTime);
		giftBtn = GameObject.Find("GUI Root/BMUI/GiftObject");
		giftVisible = true;
		if(!isTimeCheckStarted) {
			isTimeCheckStarted = true;
			StartCoroutine(adTimeCheck());
		}
	}

	// Ad 15min Check
	IEnumerator adTimeCheck () {
		while(true) {
			if (giftBtn != null) {
				// The button shows only once more than adTerm ms have passed since the last ad. At
				// exactly adTerm, neither branch changes it.
				if (!giftVisible && CurrentTimeMillis() - adViewTime > adTerm) {
					giftVisible = true;
					giftBtn.SetActive(true);
				}
				if (giftVisible && CurrentTimeMillis() - adViewTime < adTerm) {
					giftVisible = false;
					giftBtn.SetActive(false);
				}
			}
			// WaitForSeconds uses scaled time, so this check stops while timeScale is 0.
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!isInit) {
			isInit = Advertisement.isReady();
		}
	}
	
	// Ad Call From Other Script
	public void ShowAd() {
		Debug.Log("show!" + isShowWaiting);
		// Only one ShowAdProc may wait for readiness at a time, so repeated taps queue no extra
		// ads.
		if(isShowWaiting == false) {
			StartCoroutine(ShowAdProc());
		}
	}
	
	// When UnityAd is Loaded. Show Ad
	IEnumerator ShowAdProc() {
		isShowWaiting = true;
		// Yields each frame until Update has seen Advertisement.isReady.
		while (!isInit)
			yield return 0;
		isInit = false;		// The next ad waits for readiness again
		
		isShow = true;			// Ad Ready is true

		isShowWaiting = false;

		ShowOptions opt = new ShowOptions ();
		opt.pause = true;
		// A watched ad's reward goes to the _GM script that matches the loaded scene name; any
		// other scene gets no reward, but the cooldown still restarts. A skipped or failed ad
		// gives nothing and leaves the cooldown as it was.
		opt.resultCallback = delegate(ShowResult result) {
				isShow = false;		// After Ad Ready is false
				Debug.Log("show~:" + result);
				if(result != ShowResult.Finished) {
					return;
				}
				if(Application.loadedLevelName == "StageSelectScene2") {
					// World INformation
					WorldManager worldMgr = GameObject.Find("_GM").GetComponent<WorldManager>();
					worldMgr.SendMessage("GetReword");
				} else if(Application.loadedLevelName == "MainScene") {
					// Main Card Get Key from Ad
					MainGm mainGm = GameObject.Find("_GM").GetComponent<MainGm>();
					mainGm.SendMessage("GetReword");
				}
				// Saving the time restarts the gift cooldown and keeps it across app restarts.
				adViewTime = CurrentTimeMillis();
				DataUtil.SetAdViewTime(adViewTime);
			};
		
		Advertisement.Show(null, opt);
	}

	/// <summary>
	/// Milliseconds since the Unix epoch, in UTC, so the value does not depend on the time zone.
	/// </summary>
	public static long CurrentTimeMillis() {
		return (long)(System.DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
	}
}
