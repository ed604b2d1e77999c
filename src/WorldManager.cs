using UnityEngine;
using System.Collections;

// For World And Stage Select Scene
public class WorldManager : MonoBehaviour {
	public RecordUI world;
	public RecordUI stage;
	public static string DefaultTitle = "World\nSelect";
	public int selectWorld = -1;
	public int selectStage = -1;
	public GameObject NextBtn;
	public GameObject BackBtn;
	public GameObject StartBnt;
	public GameObject Loading;
	public GameObject Bar;		// World ,Stage Title Title Bar
	public Camera Camera3d;		// Developer Custom Camera
	private float cameraSpeed = 0.4f;
	public LoadLevelGm LoadLevel;
	public UILabel TextLabel;	// World ,Stage Title Text
	public UILabel TitleLabel;	// World Select, Stage Text
	SmartLocalization.LanguageManager lanquageManager;
	public GameObject AdButton;
	private UnityAdMgr adMgr;
	public BMUIManager bmManager;
	private bool isStartClick = false;
	public AlertMgr alert;
	public GameObject popupContainer;
	public GameObject movieObj;			// Movie Background Obj
	public GameObject GuiRoot;
	/// <summary>
	/// Static, so it stays true across scene loads, and the interstitial appears at most once per
	/// app launch.
	/// </summary>
	public static bool isFirstAdShowed = false;		// 1. Show Ad When Game Launched (only 1 times)

	void Start () {
		// Call Native Plugin For Permission (Need Run Native Mgr,Ad Mgr , Purchase)
		NativePluginMgr nativePlugin = GameObject.Find("NativePlugin").GetComponent<NativePluginMgr>();
		adMgr = GameObject.Find("UnityAD").GetComponent<UnityAdMgr>();
		// The native plugin and ad manager persist between scenes and must refresh their per-scene
		// state here.
		nativePlugin.sceneChanged();		// Native + Transaction Set
		nativePlugin.HideProgress();		// Stop Native Plugin Loading Bar
		GameObject.Find("UnityAD").GetComponent<UnityAdMgr>().sceneChanged();		// Is UnityAd Ready

		if(_SPlash.isWhaffInstalled && !isFirstAdShowed) {
			isFirstAdShowed = true;
			ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
		}

		// World
		lanquageManager = SmartLocalization.LanguageManager.Instance;
		// Set Lang Set
		string sysLang = lanquageManager.GetSupportedSystemLanguageCode();
		// The language changes only when the system language is supported; otherwise the current
		// one stays.
		if(lanquageManager.IsLanguageSupported(sysLang)){
			lanquageManager.ChangeLanguage(sysLang);
		}
		TextLabel.text = DefaultTitle;
		// World,Stage Show
		int[] selStage = DataUtil.GetSelectedStage();
		// The saved values are 1-based. A saved world of 0 gives -1, which is handled as a first
		// install.
		selectWorld = selStage[0] - 1;
		selectStage = selStage[1] - 1;
		// Dance
		if(selectWorld >= 0) {
			// Worl -> Stage Dance Jump
			if(MainGm.isMainStart) {
				TitleWorld(false);
				world.StageInit(selectWorld, selectStage, true);
				stage.StageInit(selectWorld, selectStage, false);
				world.motion.DancePlay(selectWorld);
				StartCoroutine(BtnActive(true));
				BarTrans(true);
			// Past Stage Dance Jump
			} else {
				TitleStage(false);
				world.StageInit(selectWorld, selectStage, false);
				stage.StageInit(selectWorld, selectStage, true);
				world.motion.DancePlay(selectWorld);
				StartCoroutine(BtnActive(false));
				BarTrans(false);
				// These two camera points are also used by BackClick and SelectClick, so change
				// all of them together.
				StartCoroutine(MoveFromTo(new Vector3(29.99011f, -105.1016f, -1465.567f) , new Vector3(-445.6761f, -105.1016f, -2634.888f), cameraSpeed));
			}
		// GM First Install
		} else {
			selectWorld = 0;
			selectStage = 0;
			NextBtn.SetActive(true);
			StartBnt.SetActive(false);
		}

		// If World Scene (Next Btn) - > Stage Scene, Stage Scene(Start Btn) -> Main Scene Changing
		UIEventListener.Get (NextBtn).onClick = SelectClick;
		UIEventListener.Get (StartBnt).onClick = SelectClick;
		UIEventListener.Get (AdButton).onClick = AdClick;
		UIEventListener.Get (BackBtn).onClick = BackClick;
	}

	void BackClick (GameObject go)
	{
		MasterAudio.PlaySound("button");
		// World Scene Back Btn
		if(world.isVisible) {
			Debug.Log("pre scene");
			alert.show("ALERTTITLE", "ALERT1", delegate() {
				Application.Quit();
			}, delegate() {
				alert.hide();
			});

		// Stage Scene Back Btn
		} else {
			NextBtn.SetActive(true);		// Next Btn Active
			StartBnt.SetActive(false);		// Start Btn Deactive
			TitleWorld(true);
			BarTrans(true);
			world.InAnim();			// world Scene Show
			stage.OutAnim();		// Stage Scene Hide
			// The reverse of the world-to-stage camera move in SelectClick.
			StartCoroutine(MoveFromTo(new Vector3(-445.6761f, -105.1016f, -2634.888f), new Vector3(29.99011f, -105.1016f, -1465.567f), cameraSpeed));	// World Camera Position move
			TitleLabel.text = "WORLD\nSELECT";
			TweenPosition tp = TitleLabel.GetComponent<TweenPosition>();
			TweenScale ts = TitleLabel.GetComponent<TweenScale>();
			float Delay = 0.3f;
			tp.ResetToBeginning();
			tp.duration = Delay;
			tp.from = new Vector3(387f, 164f, 0f);
			tp.to = new Vector3(317f, 164f, 0f);
			tp.Play();
			ts.ResetToBeginning();
			ts.duration = Delay;
			ts.from = new Vector3(0.8f, 0.8f, 1f);
			ts.to = new Vector3(1f, 1f, 1f);
			ts.Play();
		}
	}

	// Ad Btn Clicked -> 15min
	void AdClick (GameObject go)
	{
		MasterAudio.PlaySound("button");
		adMgr.ShowAd();
	}

	// Next Btn, Start Btn Change
	IEnumerator BtnActive (bool isWorld)
	{
		// Scaled time: the swap waits 0.6 s and does not happen while timeScale is 0.
		yield return new WaitForSeconds(0.6f);
		if(isWorld) {
			NextBtn.SetActive(true);
			StartBnt.SetActive(false);
		} else {
			NextBtn.SetActive(false);
			StartBnt.SetActive(true);
		}
	}

	// World and Stage Title Bar Animation
	public void BarRotate(bool isIn)
	{
		TweenRotation rt = Bar.GetComponent<TweenRotation>();
		TweenPosition tp = Bar.GetComponent<TweenPosition>();

		Vector3 barPos;
		Vector3 barRealPos;	// With Rotate Real Loaction
		// barRealPos is the bar's position once rotated. BarTrans uses the same two values, so
		// keep them in sync.
		if(!world.isVisible) {
			barPos = new Vector3(539.8743f, -304.2163f, 0f);	
			barRealPos = new Vector3(444.9727f, -304.2163f, 0f);
		} else {
			barPos = new Vector3(364.3752f, -354.1622f, 0f);
			barRealPos = new Vector3(267.8918f, -354.1622f, 0f);
		}
		if(isIn) {
			rt.SetStartToCurrentValue();
			rt.ResetToBeginning();
			rt.method = UITweener.Method.EaseIn;
			rt.duration = 0.1f;
			rt.to = new Vector3(0f, 0f, 90f);
			rt.Play();
			tp.SetStartToCurrentValue();
			tp.ResetToBeginning();
			tp.method = UITweener.Method.EaseIn;
			tp.duration = 0.1f;
			tp.to = barRealPos;
			tp.Play();
		} else {
			rt.SetStartToCurrentValue();
			rt.ResetToBeginning();
			rt.method = UITweener.Method.EaseOut;
			rt.duration = 0.4f;
			rt.to = new Vector3(0f, 0f, 70f);
			rt.Play();
			tp.SetStartToCurrentValue();
			tp.ResetToBeginning();
			tp.method = UITweener.Method.EaseOut;
			tp.duration = 0.4f;
			tp.to = barPos;
			tp.Play();
		}
	}

	// World ,Stage Scene Transition Title Tween
	public void BarTrans(bool isWorldIn) {
		TweenPosition tp = Bar.GetComponent<TweenPosition>();
		Vector3 worldRealPos = new Vector3(444.9727f, -304.2163f, 0f);
		Vector3 stageRealPos = new Vector3(267.8918f, -354.1622f, 0f);
		if(isWorldIn) {
			tp.ResetToBeginning();
			tp.duration = 0.5f;
			tp.from = worldRealPos;
			tp.to = stageRealPos;
			tp.Play();
		} else {
			tp.ResetToBeginning();
			tp.duration = 0.5f;
			tp.from = stageRealPos;
			tp.to = worldRealPos;
			tp.Play();
		}
	}

	// World Select
	void TitleWorld(bool isAnim) {
		TextLabel.text = "";
		TweenPosition tp = TextLabel.GetComponent<TweenPosition>();
		TweenScale ts = TextLabel.GetComponent<TweenScale>();
		float Delay = 0.3f;
		tp.ResetToBeginning();
		tp.duration = Delay;
		tp.from = new Vector3(-480f, -304f, 0f);
		tp.to = new Vector3(-541f, -326f, 0f);
		tp.Play();
		ts.ResetToBeginning();
		ts.duration = Delay;
		ts.from = new Vector3(1.4f, 1.4f, 1f);
		ts.to = new Vector3(1f, 1f, 1f);
		ts.Play();
	}

	// Stage Select
	void TitleStage(bool isAnim) {
		// selectWorld must be a valid index into WorldTextInfo.
		TextLabel.text = RecordUI.WorldTextInfo[selectWorld] + "\nWorld";
		TweenPosition tp = TextLabel.GetComponent<TweenPosition>();
		TweenScale ts = TextLabel.GetComponent<TweenScale>();
		float Delay = 0.3f;
		tp.ResetToBeginning();
		tp.duration = Delay;
		tp.from = new Vector3(-541f, -326f, 0f);
		tp.to = new Vector3(-480f, -304f, 0f);
		tp.Play();
		ts.ResetToBeginning();
		ts.duration = Delay;
		ts.from = new Vector3(1f, 1f, 1f);
		ts.to = new Vector3(1.4f, 1.4f, 1f);
		ts.Play();
		// When false, the title is placed in its stage pose at once without a tween, as on
		// entering the scene straight into the stage list.
		if(!isAnim) {
			TitleLabel.text = "STAGE\nSELECT";
			TitleLabel.transform.localPosition = new Vector3(387f, 164f, 0f);
			TitleLabel.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
		}
	}

	IEnumerator MoveFromTo(Vector3 pointA, Vector3 pointB, float time)
	{
		float t = 0f;

		while( t < 1f )
		{
			// t reaches 1 after time seconds. Lerp clamps t, so overshooting still ends exactly on
			// pointB, and a time of 0 finishes in one frame.
			t += Time.deltaTime / time;
			Camera3d.transform.localPosition = Vector3.Lerp(pointA, pointB, t);
			yield return null;
		}
	}

	// Opend Popup Count 
	int prePopShowCnt() {
		// The count includes popupContainer itself, so 1 means no popup is open.
		int count = popupContainer.GetComponentsInChildren<Transform>().Length;
		Debug.Log("curPopLength:" + count);
		return count;
	}

	// Update is called once per frame
	void Update () {
		// Back Button Pressed
		if(Input.GetKeyDown(KeyCode.Escape)) {
			// Native AlertView Opend, Ignore BackButton
			if(prePopShowCnt() > 1) {
				return;
			}
			// Native AlertView Closed, BackButton Pressed
			else {
				// go is null here; BackClick does not use it.
				BackClick(null);
			}
		}
	}

	// World Scene Next Btn, Stage Scene Start Btn Click Event
	void SelectClick(GameObject go) {
		// World Select Scene Next Btn
		if(go.name == "Next") {
			// Locked World
			if(world.lockInfos[world.curItem]) {
				// Lock Sound
				MasterAudio.PlaySound("lock");
				return;
			}
			MasterAudio.PlaySound("button");
			// World 11th Btn Clicked -> World Update Options Scene
			if(world.curItem >= Constants.LimitWorld) {
				alert.show("ALERTTITLE", "ALERT2", delegate() {
					alert.hide();
				}, null);
				return;
			}
			// Next Btn Clicked and If new World Next == Stage Update
			if(selectWorld != world.curItem) {
				selectWorld = world.curItem;
				stage.StageInit(selectWorld, 0, true);
			}
			stage.NotifyLock();
			TitleStage(true);
			world.OutAnim();				// World Scene Hide
			stage.InAnim();					// Stage Scene Show
			BarTrans(false);
			StartCoroutine(MoveFromTo(new Vector3(29.99011f, -105.1016f, -1465.567f) , new Vector3(-445.6761f, -105.1016f, -2634.888f), cameraSpeed));	// Camera Position Move
			NextBtn.SetActive(false);
			StartBnt.SetActive(true);
			TitleLabel.text = "STAGE\nSELECT";
			TweenPosition tp = TitleLabel.GetComponent<TweenPosition>();
			TweenScale ts = TitleLabel.GetComponent<TweenScale>();
			float Delay = 0.3f;
			tp.ResetToBeginning();
			tp.duration = Delay;
			tp.from = new Vector3(317f, 164f, 0f);
			tp.to = new Vector3(387f, 164f, 0f);
			tp.Play();
			ts.ResetToBeginning();
			ts.duration = Delay;
			ts.from = new Vector3(1f, 1f, 1f);
			ts.to = new Vector3(0.8f, 0.8f, 1f);
			ts.Play();
		// Stage Select Scene Start Btn (Main Scene)	
		} else {
			// Locked Stage
			if(stage.lockInfos[stage.curItem]) {
				// Lock Sound
				MasterAudio.PlaySound("lock");
				return;
			// No Keys
			} else if(DataUtil.GetKey() <= 0) {
				MasterAudio.PlaySound("lock");
				bmManager.keyLock();
				return;
			}
			// Button Mashing Prevention
			if(isStartClick) {
				return;
			} else {
				isStartClick = true;
			}
			MasterAudio.PlaySound("keyuse");		// Key Btn Sound
			bmManager.useKey();						// Key Count Minus
			// Set Selected Stage	(SelectGm -> Main Scene)
			selectStage = stage.curItem;
			// Both FileName and the saved stage are 1-based stage numbers.
			PlayerPrefs.SetString("FileName", (stage.curItem+1).ToString());
			DataUtil.SaveSelectedStage(selectWorld+1, selectStage+1);
			// If movie Obj Exist Destroy (Destory To Next Obj List)
			if(movieObj != null) {
				Destroy(movieObj);
			}
			// Scene2 -> Scene1 Begining False If MainScene Start
			// this bool is 11-040 Swap Style Stage Version
			MainGm.isMainStart = false;
			StartCoroutine(StartGame());
		}
	}
	
	IEnumerator StartGame() {
		// Scaled time, so the scene load waits while timeScale is 0.
		yield return new WaitForSeconds(1f);
		LoadLevel.LoadLevel("game2");

	}

	// Not Use
	IEnumerator CameraZoomOut(float a, float b, float time)
	{
		
		float t = 0f;
		while( t < 1f )
		{
			t += Time.deltaTime / time;
			Camera3d.fieldOfView = Mathf.Lerp(a, b, Mathf.SmoothStep(0.0f, 1.0f, t));
			yield return null;
		}
	}
	
	IEnumerator CameraRotation(float a, float b, Vector3 curAngle, float time)
	{
		
		float t = 0f;
		while( t < 1f )
		{
			t += Time.deltaTime / time;
			curAngle.y = Mathf.Lerp(a, b, Mathf.SmoothStep(0.0f, 1.0f, t));
			Camera3d.transform.localEulerAngles = curAngle;
			yield return null;
		}
	}

	// 15min Passed Free Key Get
	public void GetReword() {
		MasterAudio.PlaySound("gift");
		bmManager.RewordBM(GuiRoot);
	}
}
