/*
 * Builds and drives a curved, rotating selector of either world records or stage records, chosen
 * by selectType. Awake instantiates one prefab item per world or stage, places each on an arc with
 * DegreesToXY, sets lock sprites and star info from saved data, and hands the count and angle step
 * to the swipe menu. Update turns touch drags on zone 0 into menu movement unless a popup is open,
 * then mirrors the menu's angle and current index. SelectedItem keeps a window of items around
 * curItem active and recolours them by lock and focus; NotifyLock refreshes locks and stars after
 * data changes. InAnim, OutAnim and StageInit swing the container in or out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RecordUI : MonoBehaviour {
	
	
	public GameObject Record;
	public GameObject ReCordContainer;
	public GameObject SubContainer;
	public WorldManager gm;
	
	public SwipeMenuCS menu;
	public TouchController ctrl;
	public SelectType selectType;
	public WorldPlayerMotion motion;
	
	/// <summary>
	/// One instance per world or stage, in index order; lockInfos uses the same indices.
	/// </summary>
	private GameObject[] items;
	public int curItem;
	private float perDegrees;
	private int ITEM_COUNT;
	
	/// <summary>
	/// The container rests this many degrees away while hidden: +80 for the world selector, -80 for
	/// the stage selector.
	/// </summary>
	private const float rootAngle = 80f;
	/// <summary>
	/// Half-width of the active window in SelectedItem: items from curItem-7 to curItem+7 stay
	/// active.
	/// </summary>
	private const int viewCnt = 8;
	
	public bool isVisible;
	public bool[] lockInfos;
	
	public static string[] WorldTextInfo = {"B-Boy", "Hip-Hop", "House", "Locking", "PopPin"};
	
	bool isTest;

	public GameObject root;
	GameObject HelpListContainer;
	GameObject HelpContainer;
	GameObject StoreContainer;
	
	public enum SelectType{
		world,
		stage
	}
	
	void Awake(){
		ctrl.InitController ();

		// Stored 1-based; NotifyLock compares against it to skip rebuilding for an unchanged
		// world.
		selectedWorld = gm.selectWorld + 1;
		parentObject = transform.parent;
		
		if(selectType == SelectType.world){
			int openCount = DataUtil.GetOpenedWorld();
			isVisible = true;
			ITEM_COUNT = DataUtil.WorldCnt;
			lockInfos = new bool[ITEM_COUNT];
			perDegrees = 50f;
			menu.Init(ITEM_COUNT, curItem, perDegrees, 1f, false);
			motion.DancePlay(curItem);
			items = new GameObject[ITEM_COUNT];
			float[] origin = new float[2];
			// Running sum over worlds 1..i+1, so each item shows the cumulative stars; e.g. 5
			// stars in world 1 and 3 in world 2 make item 1 read 8.
			int starTotal = 0;
			for(int i = 0; i< ITEM_COUNT; i++){
				starTotal += DataUtil.GetStarInword( i + 1);
				GameObject item = NGUITools.AddChild(Record, Resources.Load<GameObject>("Prefab/World/RecordItem"));
				Transform locker = item.transform.FindChild("Lock");
				Transform starInfo = item.transform.FindChild("StarInfo");
				UISprite silPart = item.transform.FindChild("Sil").GetComponent<UISprite>();
				UISprite lockSprite = locker.GetComponent<UISprite>();
				// A world is open when its index is below the opened count; with openCount 2,
				// items 0 and 1 are open and the rest locked.
				if(openCount - 1 >= i){
					lockSprite.spriteName = "open";
					lockInfos[i] = false;
				}else{
					lockSprite.spriteName = "lock";
					lockInfos[i] = true;
				}
				
				if(isTest){
					lockSprite.spriteName = "open";
					lockInfos[i] = false;
				}
				
				switch(i){
				case 0:
					silPart.spriteName = "bboy_sil"; break;
				case 1:
					silPart.spriteName = "hiphop_sil"; break;
				case 2:
					silPart.spriteName = "house_sil"; break;
				case 3:
					silPart.spriteName = "locking_sil"; break;
				case 4:
					silPart.spriteName = "poppin_sil"; break;
					
				}
				silPart.MakePixelPerfect();
				
				starInfo.GetComponent<UILabel>().text = string.Format("Next World {0} / {1}", starTotal, Constants.WorldOpenStarCount[i]);
				
				UILabel txt = item.GetComponent<UILabel>();
				
				txt.text = WorldTextInfo[i];
				
				
				items[i] = item;
				
				Vector3 pos = item.transform.localPosition;
				// Each item sits perDegrees further along the arc, e.g. item 3 at 150 degrees, and
				// is named by that whole-degree angle ("item150").
				float degrees = i * perDegrees;
				item.name = "item" + (int)degrees;
				float[] xy = DegreesToXY(degrees, 500f, origin);
				pos.x = xy[0];
				pos.y = xy[1];
				// Rotating by the negative angle keeps each item's orientation following its
				// position around the arc.
				item.transform.localEulerAngles = new Vector3(0,0,-degrees);
				item.transform.localPosition = pos;
			}
		}else{
			int selectedWorldId;
			if(gm.selectWorld == -1){
				// A selectWorld of -1 means no world was chosen here, so the world id comes from
				// the first element of the saved selected stage.
				selectedWorldId = DataUtil.GetSelectedStage()[0];
			}else{
				selectedWorldId = gm.selectWorld + 1;
			}

			selectedWorld = selectedWorldId;
			
			List<DataUtil.SaveInfo> saveInfos = DataUtil.GetSavedGameDatas(selectedWorldId);

			Debug.Log("--- select world : " + selectedWorldId);

			isVisible = false;
			ITEM_COUNT = DataUtil.StageCnt;
			lockInfos = new bool[ITEM_COUNT];
			perDegrees = 17f;
			
			ReCordContainer.transform.localScale = new Vector3(1.1f,1.1f,1.1f);
			menu.Init(ITEM_COUNT, curItem, perDegrees, 1f, false);
			items = new GameObject[ITEM_COUNT];
			float[] origin = new float[2];
			bool isChangeLock = false;
			for(int i = 0; i< ITEM_COUNT; i++){
				DataUtil.SaveInfo myData = saveInfos[i];
				GameObject item = NGUITools.AddChild(Record, Resources.Load<GameObject>("Prefab/World/RecordItem2"));
				Transform locker = item.transform.FindChild("Lock");
				UISprite lockSprite = locker.GetComponent<UISprite>();

				// A stage shows locked only when it and the previous stage are both locked, so the
				// first locked stage after an open one still shows open; with isLock
				// [false,false,true,true], only index 3 shows the lock. Index 0 is never locked
				// because isChangeLock starts false.
				if(myData.isLock && isChangeLock){
					lockSprite.spriteName = "lock";
					lockInfos[i] = true;
				}else{
					lockSprite.spriteName = "open";
					lockInfos[i] = false;
				}
				
				if(isTest){
					lockSprite.spriteName = "open";
					lockInfos[i] = false;
				}

				isChangeLock = myData.isLock;
				
				
				UISprite[] stars = item.transform.FindChild("StarContainer").GetComponentsInChildren<UISprite>();
				
				// Colours the first star sprites up to the saved star count; assumes StarContainer
				// holds at least that many sprites.
				for(int j=1; j<=myData.star; j++){
					stars[j-1].color = Constants.RecordTextColor;
				}
				
				UILabel txt = item.GetComponent<UILabel>();
				txt.text = string.Format("Stage {0:00}",i+1);
				txt.applyGradient = false;
				txt.color = Color.white;


				
				items[i] = item;
				
				Vector3 pos = item.transform.localPosition;
				float degrees = i * perDegrees;
				item.name = "item" + (int)degrees;
				float[] xy = DegreesToXY(degrees, 540f, origin);
				pos.x = xy[0];
				pos.y = xy[1];
				item.transform.localEulerAngles = new Vector3(0,0,-degrees);
				item.transform.localPosition = pos;

				// Only the first eight stages start active; SelectedItem then activates or hides
				// items around curItem.
				if(i > 7){
					item.SetActive(false);
				}
			}
			
			// The stage selector starts swung out by -80 degrees until InAnim brings it to 0.
			ReCordContainer.transform.localEulerAngles = new Vector3(0,0,-rootAngle);
			
		}
		
		SelectedItem();
	}

	/// <summary>
	/// Id of the world whose stage data is currently shown, 1-based.
	/// </summary>
	int selectedWorld;
	public void NotifyLock(){

		// World mode only refreshes lock sprites and flags from the opened-world count; star
		// labels are left as built in Awake.
		if(selectType == SelectType.world){
			int openCount = DataUtil.GetOpenedWorld();

			for(int i = 0; i< items.Length; i++){
				Transform item = items[i].transform;
				int starCount = DataUtil.GetStarInword( i+1 );
				
				Transform locker = item.FindChild("Lock");
				Transform starInfo = item.FindChild("StarInfo");
				UISprite silPart = item.FindChild("Sil").GetComponent<UISprite>();
				UISprite lockSprite = locker.GetComponent<UISprite>();
				if(openCount - 1 >= i){
					lockSprite.spriteName = "open";
					lockInfos[i] = false;
				}else{
					lockSprite.spriteName = "lock";
					lockInfos[i] = true;
				}
				
			}
		}else{
			int selectedWorldId = gm.selectWorld + 1;

			// Returns before SelectedItem when the same world is already shown, so no refresh or
			// select sound happens.
			if(selectedWorld == selectedWorldId){
				return;
			}

			selectedWorld = selectedWorldId;

			bool isChangeLock = false;
			List<DataUtil.SaveInfo> saveInfos = DataUtil.GetSavedGameDatas(selectedWorldId);
			
			Debug.Log("selected world : " + selectedWorldId);
			for(int i = 0; i< items.Length; i++){
				DataUtil.SaveInfo myData = saveInfos[i];

				Transform item = items[i].transform;
				// Items are reactivated first so FindChild and the star sprites can be reached,
				// then items past index 7 are hidden again.
				item.gameObject.SetActive(true);

				Transform locker = item.FindChild("Lock");
				UISprite lockSprite = locker.GetComponent<UISprite>();
				
				if(myData.isLock && isChangeLock){
					lockSprite.spriteName = "lock";
					lockInfos[i] = true;
				}else{
					lockSprite.spriteName = "open";
					lockInfos[i] = false;
				}
				
				isChangeLock = myData.isLock;

				
				UISprite[] stars = item.FindChild("StarContainer").GetComponentsInChildren<UISprite>();
				
				Debug.Log("starContainer null ? " + (item.FindChild("StarContainer") == null));
				Debug.Log("starObjs:" + stars.Length);
				
				// Resets the first three stars to the unearned colour before recolouring earned
				// ones, so stars from a previously shown world don't carry over.
				for(int j=1; j<=3; j++){
					stars[j-1].color = Constants.RecordTextColor2;
				}
				
				for(int j=1; j<=myData.star; j++){
					stars[j-1].color = Constants.RecordTextColor;
				}

				if(i > 7){
					item.gameObject.SetActive(false);
				}
			}
		}
		
		SelectedItem();
	}
	
	void Start(){
		// These lookups feed IsShowPop, which gates all touch input in Update.
		root = GameObject.Find("GUI Root/PopupContainer");

		HelpListContainer = root.transform.FindChild("HelpContainer").gameObject;
		HelpContainer = root.transform.FindChild("NewBlockContainer").gameObject;
		StoreContainer = root.transform.FindChild("Store Container").gameObject;
	}
	
	/// <summary>
	/// True while any help, new-block or store popup is active or an ad is showing.
	/// </summary>
	bool IsShowPop(){
		return HelpListContainer.activeSelf || 
			   HelpContainer.activeSelf|| 
			   UnityAdMgr.isShow ||
			   StoreContainer.activeSelf;
	}
	
	private Color RandomColour() {
		
		float r = UnityEngine.Random.value;
		float g = UnityEngine.Random.value;
		float b = UnityEngine.Random.value;
		
		return new Color(r, g, b);
		
	}
	
	/// <summary>
	/// Sets the swung-in or swung-out rotation immediately, without animating, and reinitialises
	/// the menu at the given world or stage index.
	/// </summary>
	public void StageInit(int world, int stage, bool isIn){
		if(selectType == SelectType.world){
			isVisible = isIn;
			ReCordContainer.transform.eulerAngles = new Vector3(0,0, isIn ? 0 : rootAngle);
			menu.Init(ITEM_COUNT,world,perDegrees, 1f, false);
		}else{
			isVisible = isIn;
			ReCordContainer.transform.eulerAngles = new Vector3(0,0, isIn ? 0: -rootAngle);
			menu.Init(ITEM_COUNT,stage,perDegrees, 1f, false);
		}
	}
	
	
	
	/// <summary>
	/// Animates from the hidden angle to 0 over 0.4 s; the stage selector comes from -80, the world
	/// selector from +80.
	/// </summary>
	public void InAnim(){
		isVisible = true;
		
		Vector3 pos = ReCordContainer.transform.localEulerAngles;
		if(selectType == SelectType.world){
			StartCoroutine(RotationFromTo(rootAngle, 0f, 0.4f));
		}else{
			Debug.Log("stage in anim start : " + pos.z);
			StartCoroutine(RotationFromTo(-rootAngle, 0f, 0.4f));
		}
	}
	
	
	/// <summary>
	/// Swings out to the hidden angle over 0.2 s, twice as fast as InAnim.
	/// </summary>
	public void OutAnim(){
		isVisible = false;
		
		Vector3 pos = ReCordContainer.transform.localEulerAngles;
		
		if(selectType == SelectType.world){
			StartCoroutine(RotationFromTo(0f, rootAngle, 0.2f));
		}else{
			StartCoroutine(RotationFromTo(0f, -rootAngle, 0.2f));
		}

	}
	
	Transform parentObject;
	
	IEnumerator MoveFromTo(Vector3 pointA, Vector3 pointB, float time){
		float t = 0.0f;
		while(t < 1.0f) {
			t += Time.deltaTime / time;
			ReCordContainer.transform.localPosition = Vector3.Lerp(pointA, pointB, t);
			yield return null;
		}
	}
	
	/// <summary>
	/// SmoothStep clamps t to 0..1, so the last frame lands exactly on angleB even when t
	/// overshoots 1; it sets world-space eulerAngles.
	/// </summary>
	IEnumerator RotationFromTo(float angleA, float angleB, float time){
		float t = 0.0f;
		while(t < 1.0f) {
			t += Time.deltaTime / time;
			float val = Mathf.Lerp(angleA, angleB, Mathf.SmoothStep(0,1,t));
			ReCordContainer.transform.eulerAngles = new Vector3(0,0, val);
			yield return null;
		}
	}
	
	void Update () {
		
		// While hidden the selector ignores touch and does not update the menu.
		if(!isVisible){
			return;
		}
		
		TouchZone zone = ctrl.GetZone(0);

		if(zone.JustTapped()){
		}
		
		
		if(zone.JustUniPressed()){
			if(IsShowPop()){
				return;
			}
			menu.OnPress();
		}

		if(zone.UniDragged()){
			if(IsShowPop()){
				return;
			}
			// Screen drag in y is scaled down by 7 and inverted before moving the menu; release
			// velocity is scaled by 10.
			menu.Move(-(zone.GetUniDragDelta(TouchCoordSys.Screen).y/7));
		} else if(zone.JustUniReleased()){
			if(IsShowPop()){
				return;
			}
			menu.OnRelease(-(zone.GetReleasedUniDragVel().y/10));
		}

		if(isVisible){	
			if(zone.JustUniDragged()){
				if(IsShowPop()){
					return;
				}
				// Reports drag start with false and release with true to the world manager.
				gm.BarRotate(false);
			}
			
			if(zone.JustUniReleased()){
				if(IsShowPop()){
					return;
				}
				gm.BarRotate(true);
			}
		}	
		
		menu.UpdateMenu();
		
		// Applies the menu's current angle to the rotating sub-container, skipping NaN values.
		if( !float.IsNaN(menu.displayPos)){
			SubContainer.transform.localEulerAngles = new Vector3(0, 0, menu.displayPos);
		}
	
		
		// Refreshes highlighting and plays the select sound only when the menu's index actually
		// changes.
		if(curItem != menu.curItem){
			curItem = menu.curItem;
			SelectedItem();
		}
	}
	
	/// <summary>
	/// Plays the select sound, then deactivates items more than seven steps from curItem and
	/// recolours the rest: locked items gray, the current item RecordTextColor, others white. With
	/// curItem 10, items 3 to 17 stay active.
	/// </summary>
	void SelectedItem(){
		MasterAudio.PlaySound("recordselect");
		for(int i=0; i<items.Length; i++){
			if(curItem - viewCnt + 1> i || i > curItem + viewCnt - 1){
				if(!items[i].activeSelf){
					continue;
				}else{
					items[i].SetActive(false);
				}
			}else{
				if(!items[i].activeSelf){
					items[i].SetActive(true);
				}
				UILabel txt = items[i].GetComponent<UILabel>();
				UISprite focus = items[i].transform.FindChild("Lock").GetComponent<UISprite>();
				UILabel starInfo = null;
				if(selectType == SelectType.world){
					// Called for each visible item in world mode, always with curItem.
					motion.DancePlay(curItem);
					starInfo = items[i].transform.FindChild("StarInfo").GetComponent<UILabel>();
				}			
				if(lockInfos[i]){
					txt.color = Color.gray;
					focus.color = Color.gray;
					if(starInfo != null){
						starInfo.color = Color.gray;
					}
				}else if( i == curItem) {
					txt.color = Constants.RecordTextColor;
					focus.color = Constants.RecordTextColor;
					if(starInfo != null){
						starInfo.color = Constants.RecordTextColor;
					}
				}else{
					focus.color = Color.white;
					txt.color = Color.white;
					if(starInfo != null){
						starInfo.color = Color.white;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Returns a point on a circle around origin, with y negated so angles grow clockwise; 90
	/// degrees at radius 500 gives about (0, -500).
	/// </summary>
	float[] DegreesToXY(float degrees, float radius, float[] origin) {
		float[] xy = new float[2];
		double radians = degrees * System.Math.PI / 180;
		xy[0] = (float)System.Math.Cos(radians) * radius + origin[0];
		xy[1] = (float)System.Math.Sin(-radians) * radius + origin[1];
		return xy;
	}
	

}
