/*
 * Drives the player character in a grid-based domino level: it plays the entry and exit runs
 * through the doors, turns move calls into CharacterController motion, and lets the player pick
 * up, carry and put down sticks, climb ladders and push a domino. The float mode mirrors the z
 * lane the character is snapped to: -50 is the walk lane, -6 the push lane and -110 the ladder
 * lane, and most branches pick their behaviour by comparing it. LeftMove, RightMove, UpMove and
 * DownMove only set direction, animation and moveDirection, while Update applies gravity, moves
 * the controller and switches lanes every frame. Coroutines set the shared Global.isContorlBlock
 * while an animation runs, and NormalAction and most of GameButtonClick do nothing until it is
 * cleared. MissionCharactor starts the success dance or the failure, and UpMove at the open door
 * starts MissionClear, which grades stars and awards keys.
 */
using UnityEngine;
using System.Collections;

public class ManController : MonoBehaviour {

	/// <summary>
	/// True once a move call has started a walk or climb pose; NormalAction and LadderModeEnd clear
	/// it, and while it is set Update takes the per-direction branch instead of plain falling
	/// motion.
	/// </summary>
	private bool isMove = false;

	public GameObject GameButton;
	/// <summary>
	/// True while a stick is carried; GameButtonClick sets it on pickup, and PickDownAni and
	/// DominoDivsion clear it.
	/// </summary>
	public bool isMoveMode;
	/// <summary>
	/// Last move direction: 0 from RightMove, 1 from LeftMove, 2 from UpMove, 3 from DownMove.
	/// </summary>
	private int direction;

	public GameObject GM;
	private _GameManager gameManager;
	private MakeMapGm makeMapGm;
	private CameraZoom cameraZoom;
	private CameraShake cameraShake;
	public CharacterController controller;
	/// <summary>
	/// The carried original stick, parented to the controller. Its StickControl and DominoDetect
	/// are destroyed on pickup, so CloneStickObject holds the working copy.
	/// </summary>
	private GameObject moveDomino;
	private StickControl.StickType moveStickType;

	/// <summary>
	/// Velocity in units per second that Update passes to controller.Move. Outside the ladder lane,
	/// y keeps gathering gravity, and NormalAction zeroes all three axes.
	/// </summary>
	private Vector3 moveDirection = Vector3.zero;
	public float moveSpeed = 1;
	/// <summary>
	/// Lane code, always set together with the matching z position: -50 walk lane, -6 push lane,
	/// -110 ladder lane. It is a float, so it is compared with Mathf.Approximately.
	/// </summary>
	public float mode = -50;
	public float gravity = 100;

	/// <summary>
	/// Capsule height and centre y that CharactorAreaReset restores after ladder climbing shrinks
	/// the height to 0.1.
	/// </summary>
	public float controlHeight = 8.18f;
	public float controlCeter = 4.08f;

	/// <summary>
	/// Set when entering or leaving the ladder; while it is true, DownMove only calls NormalAction
	/// and returns.
	/// </summary>
	public bool isLadderDownFirst;
	/// <summary>
	/// Height at which the last fall began; Update compares it with the landing height to choose
	/// between a fatal landing and a normal one.
	/// </summary>
	private float CharacterPositionAirY;

	private bool isSucess;
	/// <summary>
	/// Set by fallDie. SuccessAction checks it after each wait, and MissionCharactor does not start
	/// the dance once it is set.
	/// </summary>
	private bool isGameOver = false;

	/// <summary>
	/// True during the success sequence; it stops fallStay from releasing control and stops
	/// LadderStayAction from blocking it.
	/// </summary>
	private bool isSucessAction = false;
	/// <summary>
	/// Set by a jump or by a drop to a lower tile, so fallStay plays the short landing instead of
	/// the full fallstay clip.
	/// </summary>
	private bool isJump = false;

	/// <summary>
	/// True while the stage dance plays. Update then shows the skip button, and GameButtonClick
	/// calls DanceStop.
	/// </summary>
	private bool isDanceTime = false;

	/// <summary>
	/// Held from MissionCharactor until DanceStop. While it is set, the coroutines that end an
	/// animation leave Global.isContorlBlock on.
	/// </summary>
	private bool isControlLock = false;

	/// <summary>
	/// Copy of the picked stick, parked in CloneContainer while the original is carried, then moved
	/// into StickContainer under the grid name where the stick lands.
	/// </summary>
	private GameObject CloneStickObject;
	private GameObject CloneContainer;

	/// <summary>
	/// Resets shared Global state, caches the components found on GM and the 3D camera, and starts
	/// the intro with control blocked; StartAni clears the block when the entry run ends.
	/// </summary>
	void Start () {
		Global.ladderInfo.Clear ();
		Global.landGround = null;	
		Global.isDominoDetect = false;
		Global.isContorlBlock = false;
		// The one action button is routed to GameButtonClick; Update changes its sprite,
		// visibility and the tip text every frame.
		UIEventListener.Get(GameButton).onClick = GameButtonClick;
		// Starting height, used as the fall origin until FallAction records a new one.
		CharacterPositionAirY = transform.localPosition.y;
		controller = GetComponent<CharacterController>();
		gameManager = GM.GetComponent<_GameManager> ();
		makeMapGm = GM.GetComponent<MakeMapGm> ();
		cameraZoom = GM.GetComponent<CameraZoom> ();
		cameraShake = gameManager.Camera3d.GetComponent<CameraShake> ();
		CloneContainer = GameObject.Find ("CloneContainer");
		Global.isContorlBlock = true;
		if (!gameManager.isTutorialFirst) {
			gameManager.TipLabel.gameObject.SetActive(true);
		}
		StartCoroutine (StartAni ());
	}

	/// <summary>
	/// Intro: it opens the out door, then tweens the character to z -50 and 10 units up over one
	/// second. The CharacterController is disabled during the tween so Move calls do not fight it.
	/// Afterwards it closes the door, starts the timer and gives control back after another 0.3 s.
	/// </summary>
	IEnumerator StartAni(){
	
		gameManager.TipLabel2.gameObject.SetActive (false);
		cameraZoom.isFocus = true;
		yield return new WaitForSeconds (1);
		MasterAudio.PlaySound ("dooropen");
		MasterAudio.PlaySound ("run");
		makeMapGm.outDoorControl.isOpen = true;
		yield return new WaitForSeconds (0.1f);

		animation.Play ("run3");		
		animation ["run3"].speed = 1.2f;
		transform.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));

		controller.enabled = false;
		TweenPosition tweenPosition = controller.GetComponent<TweenPosition> ();
		Vector3 position = controller.transform.localPosition;
		tweenPosition.from = position;
		position.z = -50;
		position.y += 10;
		tweenPosition.to = position;

		tweenPosition.ResetToBeginning ();
		tweenPosition.PlayForward ();
		tweenPosition.duration = 1;
		tweenPosition.enabled = true;

		yield return new WaitForSeconds (1f);
		controller.enabled = true;
		makeMapGm.outDoorControl.isOpen = false;
		MasterAudio.PlaySound ("doorclose");
		MasterAudio.PauseBus ("move");
		cameraZoom.isFocus = false;
		gameManager.isTimeStop = false;
		if (gameManager.isTutorialFirst) {
			gameManager.TutorialMission (1, 0, new Vector3 (214, -80, -100), true);	
		}
		yield return new WaitForSeconds (0.3f);
		// Control is released before NormalAction, because NormalAction does nothing while the
		// block is set.
		Global.isContorlBlock = false;
		NormalAction ();
		MasterAudio.PlaySound ("bggamesound");
	}

	/// <summary>
	/// Exit run after the player reaches the in door. It stops the timer, blocks control, and
	/// tweens the character to the door's x and y at z 250 over two seconds. After the door closes
	/// and two more seconds pass, it grades the stars, awards keys and opens the success result.
	/// </summary>
	IEnumerator MissionClear(){
		
		if (gameManager.isTutorialFirst && gameManager.iMission == 13) {
			gameManager.iMission = 14;
			gameManager.TutorialMission (gameManager.iMission, 99, new Vector3 (-284, 148, -100), false);
		}
		cameraShake.isShake = false;
		gameManager.exitLabel.SetActive (false);
		gameManager.isTimeStop = true;
		controller.enabled = false;
		Global.isContorlBlock = true;
		animation.Play ("run3");		
		animation ["run3"].speed = 1.2f;
		transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		MasterAudio.PlaySound ("run");
		MasterAudio.StopBus ("alarm");

		TweenPosition tweenPosition = controller.GetComponent<TweenPosition> ();
		tweenPosition.enabled = true;
		Vector3 from = controller.transform.localPosition;
		tweenPosition.from = from;
		Vector3 to = makeMapGm.inDoorControl.transform.localPosition;
		to.z = 250;
		tweenPosition.to = to;
		tweenPosition.duration = 2;

		tweenPosition.ResetToBeginning ();
		tweenPosition.Play ();

		yield return new WaitForSeconds (2);
		makeMapGm.inDoorControl.isOpen = false;
		MasterAudio.PlaySound ("doorclose");
		MasterAudio.PauseBus ("move");
		cameraZoom.isFocus = false;

		yield return new WaitForSeconds (2);

		int[] stageData = DataUtil.GetSelectedStage ();
		int oldStarData = DataUtil.GetStar (stageData[0], stageData[1]);
		// Grading starts at three stars and loses one for a TimeProgressBar value under 0.25 and
		// one for using more moves than gameMoveMin. For example, a bar of 0.2 with 7 moves
		// against a minimum of 5 gives 3 - 1 - 1 = 1 star, and each lost star's sprite is switched
		// off and shrunk.
		int currentStarData = 3;

		if (gameManager.TimeProgressBar.value < 0.25f) {
			gameManager.star2.GetComponent<Animation> ().enabled = false;
			gameManager.star2.GetComponent<UISprite> ().spriteName = "star100_off";
			gameManager.star2.transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
			currentStarData--;
		}
		if (gameManager.gameMoveMin < gameManager.gameMoveCurrent) {
			gameManager.star3.GetComponent<Animation>().enabled = false;
			gameManager.star3.GetComponent<UISprite> ().spriteName = "star100_off";
			gameManager.star3.transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
			currentStarData--;
		}
		Debug.Log ("currentStarData : " + currentStarData + "  oldStarData : " + oldStarData);

		// Keys: a stored star count of 0 gives the new star count as keys. An improvement of 1
		// star gives 2 keys and an improvement of 2 gives 3. No improvement gives 1. For example,
		// old 1 and new 3 gives addStarData 2, so 3 keys; old 3 and new 3 gives 1 key.
		if (oldStarData == 0) {
			KeyVisbleCount (currentStarData);
		}else {
			if(currentStarData > oldStarData){
				int addStarData = currentStarData - oldStarData;

				if(addStarData == 1){
					KeyVisbleCount (2);
				}else if(addStarData == 2){
					KeyVisbleCount (3);
				}
			}else {
				KeyVisbleCount (1);
			}
		}
		gameManager.ResultPop (true);
		MasterAudio.PlaySound ("clear");
	}

	/// <summary>
	/// Hides key icons so that count of them stays visible: 3 hides none, 2 hides key3, 1 hides
	/// key2 and key3. It then adds count to the saved key total. Any other count hides nothing but
	/// is still added.
	/// </summary>
	void KeyVisbleCount(int count){
		if (count == 3) {
		} else if (count == 2) {
			gameManager.key3.SetActive(false);
		} else if (count == 1) {
			gameManager.key3.SetActive(false);
			gameManager.key2.SetActive(false);
		}
		// The label is built from the total read before SetKey, so the label and the saved value
		// end up equal.
		gameManager.KeyLabel.text = (DataUtil.GetKey () +count).ToString ();
		DataUtil.SetKey (DataUtil.GetKey () + count);
	}

	/// <summary>
	/// Snaps the character back to the walk lane: z -50 and the matching mode.
	/// </summary>
	void MoveModeZSetting(){
		Vector3 position = transform.localPosition;
		position.z = -50;
		transform.localPosition = position;
		mode = -50;
	}

	/// <summary>
	/// Follows the push press. It waits 0.45 s into the pull clip, returns to the walk lane and
	/// calls StartClick, then keeps control blocked until the pull clip stops playing.
	/// </summary>
	IEnumerator pullAction(){
		MasterAudio.PlaySound ("pull");
		Global.isContorlBlock = true;
		yield return new WaitForSeconds (0.45f);
		MoveModeZSetting ();
		gameManager.StartClick ();
		while(animation.IsPlaying("pull")){
			yield return null;
		}
		Global.isContorlBlock = false;
	}

	/// <summary>
	/// Ends the play phase. It idles the character, locks control, stops every sound bus, focuses
	/// the camera and moves the character to z -50 and 10 units up. Success starts SuccessAction
	/// unless a fatal fall already ran. Failure starts FailAction only while the object is active,
	/// because Unity cannot start a coroutine on an inactive object.
	/// </summary>
	public void MissionCharactor(bool isSucessMission){
	
		// NormalAction runs before control is blocked; otherwise its block check would make it
		// return at once.
		NormalAction ();
		isControlLock = true;
		Global.isContorlBlock = true;
		AllStopSound ();
		cameraZoom.isFocus = true;
		isSucess = isSucessMission;
		mode = -50;

		Vector3 position = controller.transform.localPosition;
		position.z = -50;
		position.y += 10;
		controller.transform.localPosition = position;


		if (isSucess) {
			if(!isGameOver)
				StartCoroutine (SuccessAction ());
		
		} else {
			cameraZoom.isFocus = true;
			if(gameObject.activeSelf)
				StartCoroutine (FailAction ());	
		}
		controller.transform.localPosition = position;
	}

	/// <summary>
	/// Failure sequence: a carried stick gets gravity, physics and its collider back so it drops.
	/// The timer stops, the die clip plays, and the failure result opens once the clip finishes.
	/// </summary>
	IEnumerator FailAction(){
		cameraShake.isShake = false;
		gameManager.exitLabel.SetActive (false);
		if (moveDomino != null) {
			moveDomino.rigidbody.useGravity = true;
			moveDomino.rigidbody.isKinematic = false;
			moveDomino.collider.enabled = true;
		}
		gameManager.isTimeStop = true;
		controller.height = 10;
		MasterAudio.PlaySound ("missondie");
		animation.Play ("die");		

		animation ["die"].speed = 1;
	
		while (animation.IsPlaying ("die")) {		
			yield return null;
		}
		gameManager.ResultPop (false);
		MasterAudio.PlaySound ("fail");
		MasterAudio.StopBus ("alarm");
	}

	public void AllStopSound(){
		MasterAudio.StopBus ("domino");
		MasterAudio.StopBus ("move");
		MasterAudio.StopBus ("alarm");
		MasterAudio.StopBus ("danceeffect");
		MasterAudio.StopBus ("music");
		

	}


	/// <summary>
	/// Success sequence: it restores the capsule, moves to z -50, zooms on the in door, opens the
	/// door and then zooms on the character before playing the stage dance. isGameOver is checked
	/// after each wait, so a fatal fall during the sequence stops it. The loop waits until the
	/// dance clip stops, which also happens when the skip button calls DanceStop.
	/// </summary>
	IEnumerator SuccessAction(){
		isSucessAction = true;
		CharactorAreaReset ();
		Vector3 position = transform.localPosition;
		position.z = -50;
		transform.localPosition = position;

		cameraZoom.zoomObject = makeMapGm.inDoorControl.gameObject;
		cameraZoom.isFocus = true;
		yield return new WaitForSeconds (0.5f);

		if (!isGameOver) {
			MasterAudio.StopBus ("music");
			makeMapGm.inDoorControl.isOpen = true;
			MasterAudio.PlaySound ("dooropen");
			yield return new WaitForSeconds (0.5f);
		
			if (!isGameOver) {
				cameraZoom.zoomObject = gameObject;
				yield return new WaitForSeconds (0.5f);

				if (!isGameOver) {

					int[] stageData = DataUtil.GetSelectedStage ();
					string curAnimName = string.Empty;
					float speed = 0;
					// The first selected-stage value picks the dance clip and its speed. Stages 1
					// to 3 also start partway into the clip. The default case leaves the name
					// empty and the speed 0.
					switch (stageData [0]) {
					case 1:
						curAnimName = "bboy";
						speed = 1f;
						animation[curAnimName].time = 6.38f;
						break;
					case 2:					
						curAnimName = "hiphop";
						speed = 0.85f;
						animation[curAnimName].time = 3f;
						break;
					case 3:					
						curAnimName = "house";
						speed = 0.75f;
						animation[curAnimName].time = 3f;
						break;
					case 4:					
						curAnimName = "locking";
						speed = 0.8f;
						break;
					case 5:					
						curAnimName = "poppin";
						speed = 1f;
						break;
					default:
						break;
					}
					MasterAudio.PlaySound (curAnimName);
					animation.Play (curAnimName);
					animation [curAnimName].speed = speed;
					isDanceTime = true;
					
					while(animation.IsPlaying(curAnimName)){
						yield return null;
					}
					MasterAudio.PlaySound ("finish");
					// The finish effect is parented to the character, 3 units below its origin.
					GameObject particle = (GameObject)Instantiate (Resources.Load<GameObject>("Prefab/Effect/finshPartical"));
					particle.transform.parent = transform;
					particle.transform.localPosition = new Vector3 (0, -3, 0);
					DanceStop();
				}
			}
		}
	}

	/// <summary>
	/// Ends the dance and returns to play. It clears isControlLock, the dance flags and the control
	/// block, starts the alarm and camera shake, shows the exit label outside the tutorial, and
	/// restarts the timer.
	/// </summary>
	void DanceStop(){
		gameManager.TipLabel.gameObject.SetActive (false);
		isControlLock = false;
		animation.Stop ();
		NormalAction ();
		isDanceTime = false;
		isSucessAction = false;
		Global.isContorlBlock = false;
		MasterAudio.StopBus ("danceeffect");
		MasterAudio.PlaySound ("alarm");
		StartCoroutine (cameraShake.ShakeAction ());

		if(!gameManager.isTutorialFirst)
			gameManager.exitLabel.SetActive (true);
		
		gameManager.isTimeStop = false;

	}

	/// <summary>
	/// Handles the one action button. In the first tutorial, certain mission steps are advanced
	/// first, and the press is ignored while totorialButtonLock is false. Otherwise a running dance
	/// is skipped. When control is free, the press pushes in the push lane when a domino is
	/// detected, picks up a stick in the walk lane when not carrying, and puts the stick down on
	/// empty ground when carrying.
	/// </summary>
	public void GameButtonClick(GameObject obj){
		if (gameManager.isTutorialFirst) {
			if(gameManager.totorialButtonLock){
				if(gameManager.iMission == 5){
					gameManager.iMission = 6;
					gameManager.TutorialMission(gameManager.iMission, 0, new Vector3(22, 148, -100),true);
				}else if(gameManager.iMission == 7){
					gameManager.iMission = 8;
					gameManager.TutorialMission(gameManager.iMission, 99,new Vector3(145, 148, -100),true, true);
				}else if(gameManager.iMission == 8){
					gameManager.iMission = 9;
					gameManager.TutorialMission(gameManager.iMission, 1, new Vector3(-70, 148, -100),true);
					// Mission 8 returns here, so that press only advances the tutorial.
					return;
				}else if(gameManager.iMission == 11){
					gameManager.iMission = 12;
					gameManager.TutorialMission(gameManager.iMission,1, new Vector3(-288, 148, -100),true);
				}
			}else {
				return;
			}
		}
		if (isDanceTime) {
			DanceStop ();
		}else{
			if (!Global.isContorlBlock) {
				NormalAction ();
				if (Mathf.Approximately (mode, -6)) {
					if (Global.isDominoDetect) {

						// A DominoDetect with pushNo set refuses the push with the no2 gesture.
						if (gameManager.stickControl.GetComponentInChildren<DominoDetect> ().pushNo) {

							OneAction ("no2", 1, 0);
						} else {
							// The push marks isPush, plays pull facing the side stored in
							// isRightStart, and starts the stick run through StartSuccessFail.
							gameManager.isPush = true;
							OneAction ("pull", 1.5f, 2);
							StartCoroutine (pullAction ());
							GM.GetComponent<MakeMapGm> ().StartSuccessFail ();	
						}
					}
				} else if (Mathf.Approximately (mode, -50)) {
					if (!isMoveMode) {
					
						if (Global.landGround != null && Global.landGround.GetComponentInChildren<GroundDetect>().isDomino) {
							// The stick under the player is found by turning landGround's grid
							// name into the matching domino name inside StickContainer.
							gameManager.stickControl = gameManager.StickContainer.transform.Find (MakeMapGm.makePointToDominoName (MakeMapGm.getPointInfoFromName (Global.landGround.name))).GetComponent<StickControl> ();
							if (gameManager.stickControl.GetComponentInChildren<DominoDetect> ().moveNo) {

								OneAction ("no2", 1, 0);
							} else {
								// A stick that has already started cannot be picked up; the press
								// is dropped with no animation.
								if (gameManager.stickControl.isStarted) {
									return;
								}
								OneAction ("pickdown", 5, 1);						
								isMoveMode = true;							
								moveDomino = gameManager.stickControl.gameObject;
								// Pickup: the original becomes a prop parented to the character,
								// and a copy is kept aside as the real stick.
								gameManager.stickControl.transform.parent = controller.transform;

								// The copy is parked in CloneContainer at a fixed local position
								// and scale, and it joins MakeMapGm.stickList unless it is a wall
								// stick.
								CloneStickObject = (GameObject)Instantiate (moveDomino);
								CloneStickObject.transform.parent = CloneContainer.transform;
								CloneStickObject.transform.localScale = new Vector3 (12, 55, 30);
								CloneStickObject.transform.localPosition = new Vector3 (1930.862f, 785.4368f, 0f);
								CloneStickObject.rigidbody.isKinematic = false;
								CloneStickObject.name = moveDomino.name;
								StickControl cloneStick = CloneStickObject.GetComponent<StickControl>();
								if(cloneStick.stickType != StickControl.StickType.wall){
									MakeMapGm.stickList.Add(cloneStick);
								}

								// Removing StickControl and the DominoDetect child stops the
								// carried original from acting as a stick or a detector. Its
								// gravity and collider are off, and its z position and rotation
								// are frozen.
								Destroy(moveDomino.GetComponent<StickControl>());
								Destroy(moveDomino.transform.GetComponentInChildren<DominoDetect> ().gameObject);
								moveDomino.rigidbody.useGravity = false;
								moveDomino.collider.enabled = false;
								moveDomino.rigidbody.isKinematic = false;
								moveDomino.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
								Global.isDominoDetect = false;
								Global.landGround.GetComponentInChildren<GroundDetect> ().isDomino = false;

								// Move limit: when gameMoveA is nonzero, each pickup spends one
								// gameMove and pulses the counter. A pickup with gameMove already
								// 0 ends the level with FAIL5 and returns before gameMoveCurrent
								// is raised. For example, 1 left drops to 0, and the next pickup
								// fails.
								if(gameManager.gameMoveA != 0){
									if(gameManager.gameMove != 0){
										gameManager.gameMove--;
										gameManager.moveLabel.text = gameManager.gameMove.ToString();	
										StartCoroutine(MoveCountAnim());
									}else {
										Die("FAIL5");
										return;
									}
								}
								// gameMoveCurrent is compared with gameMoveMin in MissionClear's
								// star grading.
								gameManager.gameMoveCurrent++;
								StartCoroutine (PickAni ());
							}
						}
					} else {
						// Putting down is allowed only onto ground whose GroundDetect reports no
						// domino.
						if ((Global.landGround != null) && (!Global.landGround.GetComponentInChildren<GroundDetect> ().isDomino)) {
							OneAction ("pickup", 3, 0);
							StartCoroutine (PickDownAni ());
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Holds the Move bool true for one frame, then clears it.
	/// </summary>
	IEnumerator MoveCountAnim(){
		gameManager.MoveAnimator.SetBool ("Move", true);
		yield return null;
		gameManager.MoveAnimator.SetBool ("Move", false);
	}

	/// <summary>
	/// Put-down: it snaps the character and the stick to landGround's x, places the stick STICK_Y
	/// above the ground at z -15, and tweens it to z 0 over 0.2 s. After the pickup clip ends, the
	/// carried original is destroyed and the copy takes its position and the ground's domino name,
	/// then SetLastGroundInfo and PlayerMoveEnd are called on the copy.
	/// </summary>
	IEnumerator PickDownAni(){
		MasterAudio.PlaySound ("pickdown");
		Global.isContorlBlock = true;
		Vector3 charactorPosition = controller.transform.localPosition;
		charactorPosition.x = Global.landGround.transform.localPosition.x;
		controller.transform.localPosition = charactorPosition;
		moveDomino.transform.parent = gameManager.StickContainer.transform;
		Vector3 moveDominoPosition = moveDomino.transform.localPosition;
		moveDominoPosition.x = Global.landGround.transform.localPosition.x;
		moveDominoPosition.y = Global.landGround.transform.localPosition.y + MakeMapGm.STICK_Y;
		moveDominoPosition.z = -15;
		moveDomino.transform.localPosition = moveDominoPosition;
		moveDomino.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		yield return new WaitForSeconds (0.05f);
		TweenPosition tweenPosition = moveDomino.GetComponent<TweenPosition> ();
		tweenPosition.from = moveDominoPosition;
		moveDominoPosition.z = 0;
		tweenPosition.to = moveDominoPosition;

		tweenPosition.ResetToBeginning ();
		tweenPosition.PlayForward ();
		tweenPosition.duration = 0.2f;
		tweenPosition.enabled = true;

		// landGround is saved here and restored after the wait, so the rename below uses the tile
		// chosen at the press even if the shared value changes while the clip plays.
		GameObject tempLandGround = Global.landGround;
		isMoveMode = false;
		Global.isDominoDetect = true;
		Global.landGround.GetComponentInChildren<GroundDetect> ().isDomino = true;

		while(animation.IsPlaying("pickup")){
			yield return null;
		}
		Global.landGround = tempLandGround;
		tempLandGround = null;

		Vector3 movePosition = moveDomino.transform.localPosition;
		Destroy (moveDomino);
		CloneStickObject.transform.parent = gameManager.StickContainer.transform;
		CloneStickObject.transform.localPosition = movePosition;

		CloneStickObject.name = MakeMapGm.makePointToDominoName(MakeMapGm.getPointInfoFromName(Global.landGround.name));

		StickControl cloneStick = CloneStickObject.GetComponent<StickControl>();
		cloneStick.SetLastGroundInfo(true, Global.landGround);
		cloneStick.PlayerMoveEnd ();
		// If a mission result started meanwhile, isControlLock keeps control blocked.
		if (!isControlLock) {
			Global.isContorlBlock = false;
		}

	}

	/// <summary>
	/// Pickup motion: it rotates the carried stick to (0, 90, 40) over 0.3 s, then after 0.5 s
	/// tweens it to (0, 6, 3) in the character's local space. Control is released once the pickdown
	/// clip stops, unless isControlLock is set.
	/// </summary>
	IEnumerator PickAni(){
		MasterAudio.PlaySound ("pickup");
		Global.isContorlBlock = true;

		TweenRotation tweenRotation = moveDomino.GetComponent<TweenRotation> ();
		tweenRotation.from = new Vector3 (0, 0, 0);
		tweenRotation.to = new Vector3 (0, 90, 40);

		tweenRotation.ResetToBeginning ();
		tweenRotation.PlayForward ();
		tweenRotation.duration = 0.3f;
		tweenRotation.enabled = true;

		yield return new WaitForSeconds (0.5f);

		TweenPosition tweenPosition = moveDomino.GetComponent<TweenPosition> ();
		tweenPosition.from = moveDomino.transform.localPosition;
		tweenPosition.to = new Vector3 (0, 6f, 3f);
		tweenPosition.ResetToBeginning ();
		tweenPosition.PlayForward ();
		tweenPosition.duration = 0.2f;
		tweenPosition.enabled = true;	

		while(animation.IsPlaying("pickdown")){
			yield return null;
		}

		if (!isControlLock) {
			Global.isContorlBlock = false;
		}
	}

	/// <summary>
	/// Plays a clip from its start at the given speed and sets facing by RotType: 0 is yaw 180, 1
	/// is yaw 0, and 2 is yaw 90 or -90 depending on isRightStart. Any other value leaves the
	/// rotation as it is.
	/// </summary>
	public void OneAction(string aniName, float speed, int RotType){
		animation.Play (aniName);
		animation[aniName].time = 0;
		animation [aniName].speed = speed;

		if (RotType == 0) {
			transform.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));
		} else if (RotType == 1) {
			transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		} else if (RotType == 2) {
			if (gameManager.isRightStart) {
				transform.rotation = Quaternion.Euler (new Vector3 (0, 90, 0));
			} else {
				transform.rotation = Quaternion.Euler (new Vector3 (0, -90, 0));
			}
		}

	}

	/// <summary>
	/// Sets the idle pose for the current lane and does nothing while control is blocked. In the
	/// walk lane, carrying freezes a carry pose (fallstay2 at 0.4 s if the last direction was up,
	/// else objmove), and otherwise the normal idle plays at yaw 180. In the ladder lane, climbup
	/// is frozen. It always zeroes moveDirection and clears isMove.
	/// </summary>
	public void NormalAction(){

		if (Global.isContorlBlock) {
			return;
		}
		MasterAudio.StopBus ("move");
		isMove = false;
	
		if (Mathf.Approximately(mode, -110)) {			
			animation.Play ("climbup");		
			animation ["climbup"].speed = 0;

		} else if (Mathf.Approximately(mode,-50)) {			

			if (isMoveMode) {
				if (direction == 2) {
					transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));
					animation.Play ("fallstay2");				
					animation ["fallstay2"].time = 0.4f;
					animation ["fallstay2"].speed = 0;
				} else {					
					animation["objmove"].wrapMode = WrapMode.Loop;						
					animation.Play ("objmove");				
					animation ["objmove"].speed = 0;					
				}
			} else {
				animation.Play ("normal");
				animation ["normal"].speed = 0.5f;
				transform.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));
			}
		} else if (Mathf.Approximately(mode, -6)) {
			// In the push lane with a detected stick, poppin is frozen at 48% and the character
			// turns toward the stick. This also sets isRightStart, which OneAction and the push
			// later use.
			if(Global.isDominoDetect){				
				animation["poppin"].normalizedTime = 0.48f;
				animation ["poppin"].speed = 0;
				animation.Play ("poppin");
				// Stick x minus player x: stick 120 and player 100 give 20, which is at least 0,
				// so isRightStart becomes true.
				float detactXPosition = gameManager.stickControl.transform.localPosition.x - controller.transform.localPosition.x;
				if(detactXPosition >= 0){
					gameManager.isRightStart = true;					
					transform.rotation = Quaternion.Euler (new Vector3 (0, 30, 0));
				}else{
					gameManager.isRightStart = false;					
					transform.rotation = Quaternion.Euler (new Vector3 (0, -110, 0));
				}
			}else {
				animation.Play ("normal3");
				animation ["normal3"].speed = 1;
				transform.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));
			}
		}
		moveDirection.x = 0;
		moveDirection.y = 0;
		moveDirection.z = 0;
	}

	/// <summary>
	/// Plays climbup forwards for up and at a negated speed for down, so one clip serves both
	/// directions. A carried stick is moved into its climbing pose.
	/// </summary>
	public void ClimbAction(bool isUp, float speed){

		string aniName = "climbup";
		if (!isUp) {
			speed = -speed;
		}
		animation.Play (aniName);
		animation [aniName].speed = speed;		
		transform.rotation = Quaternion.Euler (new Vector3 (0,0,0));

		if (isMoveMode) {
			moveDomino.transform.localPosition = new Vector3 (0.3f, 5.4f, -0.9f);
			moveDomino.transform.localRotation = Quaternion.Euler (new Vector3 (47, 69, -21));
		}
	}

	/// <summary>
	/// Starts a fall. It records the start height for Update's landing check, blocks control and
	/// returns to the walk lane. It also shifts x 10 units further the way the character was
	/// walking: -10 for direction 1 and +10 for direction 0, since those directions face -x and +x.
	/// </summary>
	public void FallAction(){
	
		MasterAudio.StopBus ("move");
		MasterAudio.PlaySound ("fall");
		CharacterPositionAirY = transform.localPosition.y;
		Global.isContorlBlock = true;

		moveDirection.x = 0;
		isMove = false;
		animation.Play ("fall");
		animation ["fall"].speed = 1.2f;
		Vector3 position = controller.transform.localPosition;
		position.z = -50;
		mode = -50;
		if (direction == 1) {
			position.x -= 10;
			controller.transform.localPosition = position;						
		} else if (direction == 0) {
			position.x += 10;
			controller.transform.localPosition = position;
		}

		transform.rotation = Quaternion.Euler (new Vector3 (0, 180, 0));
	}

	/// <summary>
	/// Stores the direction and starts the looping carry-walk or run clip. Yaw is 90, -90, 0 or 180
	/// for directions 0 to 3, and this decides where TransformDirection(Vector3.forward) points in
	/// the move methods.
	/// </summary>
	void WalkAction(int _direction){

		direction = _direction;
		if (isMoveMode) {
			animation.Play ("objmove");		
			animation ["objmove"].speed = 2f;
			animation ["objmove"].wrapMode = WrapMode.Loop;
			moveDomino.transform.localPosition = new Vector3 (0, 6, 2);
			moveDomino.transform.localRotation = Quaternion.Euler (new Vector3 (0, 90, 30));
			MasterAudio.PlaySound ("objmove");
		} else {
			animation.Play ("run3");		
			animation ["run3"].speed = 1.2f;
			MasterAudio.PlaySound ("run");
		}
			
		if(direction == 0){			
			transform.rotation = Quaternion.Euler (new Vector3 (0,90,0));
		}else if(direction == 1){			
			transform.rotation = Quaternion.Euler (new Vector3 (0,-90,0));
		}else if(direction == 2){			
			transform.rotation = Quaternion.Euler (new Vector3 (0,0,0));
		}else if(direction == 3){			
			transform.rotation = Quaternion.Euler (new Vector3 (0,180,0));
		}

	}

	/// <summary>
	/// Renames the carried stick to the domino name of landGround's grid point.
	/// </summary>
	public void FindGround(){
		int[] findGroundPoint = MakeMapGm.getPointInfoFromName (Global.landGround.name);
		moveDomino.name = MakeMapGm.makePointToDominoName(findGroundPoint);
	}

	/// <summary>
	/// Drops the carried stick when walking off an edge. It goes back into StickContainer one
	/// ground width to the side of landGround in the walking direction, at z 0, with gravity and
	/// collider on. For example, ground at x 200 with scale x 40, walking right, puts it at x 240.
	/// MoveDominoDetect then reports where it lands.
	/// </summary>
	IEnumerator DominoDivsion(){
		moveDomino.transform.parent = gameManager.StickContainer.transform;
		Vector3 position = moveDomino.transform.localPosition;
		if (direction == 0) {
			position.x = Global.landGround.transform.localPosition.x + Global.landGround.transform.localScale.x;
		}else if(direction == 1){
			position.x = Global.landGround.transform.localPosition.x - Global.landGround.transform.localScale.x;
		}
		position.z = 0;
		moveDomino.transform.localPosition = position;
		moveDomino.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, 0));
		isMoveMode = false;
		FindGround ();
		moveDomino.rigidbody.useGravity = true;
		moveDomino.collider.enabled = true;
		MoveDominoDetect moveDetect = moveDomino.AddComponent<MoveDominoDetect> ();
		// On ground, the dropped original is replaced by the copy at its position under that
		// ground's domino name. With no ground, the copy is destroyed.
		moveDetect.enterDel = delegate (bool isGround, GameObject ground){
			if(isGround){
				string dominoName = MakeMapGm.makePointToDominoName(MakeMapGm.getPointInfoFromName(ground.name));
				Vector3 movePosition = moveDomino.transform.localPosition;
				Destroy (moveDomino);
				CloneStickObject.transform.parent = gameManager.StickContainer.transform;
				CloneStickObject.transform.localPosition = movePosition;
				CloneStickObject.transform.name = dominoName;
				StickControl cloneStick = CloneStickObject.GetComponent<StickControl>();
				cloneStick.PlayerMoveEnd();
				cloneStick.SetLastGroundInfo(true, ground);
			}else {
				Destroy(CloneStickObject);
			}
		};
		// Detection resumes after the next physics step. landGround is restored after 0.2 s, so
		// any change made during the drop does not stick.
		yield return new WaitForFixedUpdate ();
		Global.isDominoDetect = true;
		GameObject tempLandGround = Global.landGround;
		yield return new WaitForSeconds (0.2f);
		Global.landGround = tempLandGround;
		tempLandGround = null;
	}

	/// <summary>
	/// Left input, which the first tutorial allows only when totorialControlLock is 1. In the
	/// ladder lane it leaves the ladder sideways. On the ground it walks forward, or jumps when a
	/// tile exists at the grid point with the first index one higher and the second one lower and
	/// lies within 45 units in x. In the air, it checks the point with both indexes one lower.
	/// </summary>
	public void LeftMove(){

		if (gameManager.isTutorialFirst && gameManager.totorialControlLock != 1) {
			return;
		}
		if (!isMove) {
			isMove = true;
			if(!Mathf.Approximately(mode, -110)){
				WalkAction (1);			
			}
		}

		if (Mathf.Approximately(mode, -110)) {		
			LadderModeEnd (false);
		}else {
			
			if(controller.isGrounded){			
				moveDirection = transform.TransformDirection (Vector3.forward) * moveSpeed;

				if (Global.landGround == null) {
					return;
				}
				int[] fallPointNearCheck = MakeMapGm.getPointInfoFromName (Global.landGround.name);
				fallPointNearCheck [0]++;
				fallPointNearCheck [1]--;
				if (gameManager.groundContainer.transform.Find (MakeMapGm.makePointToGoundName (fallPointNearCheck)) != null && Mathf.Approximately(mode, -50)) {
					GameObject nearGround = gameManager.groundContainer.transform.Find (MakeMapGm.makePointToGoundName (fallPointNearCheck)).gameObject;
					float absPosition = Mathf.Abs(nearGround.transform.localPosition.x - controller.transform.localPosition.x);
					if (absPosition <  45) {
						StartCoroutine (JumpAction (1, MakeMapGm.makePointToGoundName (fallPointNearCheck)));
					}
					return;
				}
			}else {

				if (Global.landGround == null) {
					return;
				}

				int[] fallPoint = MakeMapGm.getPointInfoFromName (Global.landGround.name);
				fallPoint [0]--;
				fallPoint [1]--;
				// With no tile there, a carried stick is dropped. With a tile there, the character
				// is moved 40 units down and marked as jumping. Either way a fall starts.
				if (gameManager.groundContainer.transform.Find (MakeMapGm.makePointToGoundName (fallPoint)) == null) {
					if (isMoveMode) {
						StartCoroutine (DominoDivsion ());
						
					}
				} else {
					Vector3 position = transform.localPosition;
					position.z = -50;
					position.y -= 40;
					transform.localPosition = position;
					isJump = true;
				}
				FallAction ();
			}
		}
	}

	/// <summary>
	/// Right input: it mirrors LeftMove, raising the second grid index instead of lowering it, and
	/// is allowed in the tutorial only when totorialControlLock is 0.
	/// </summary>
	public void RightMove(){
		if (gameManager.isTutorialFirst && gameManager.totorialControlLock != 0) {
			return;
		}
		if (!isMove) {
			isMove = true;
			if(!Mathf.Approximately(mode, -110)){
				WalkAction (0);	
			}
		}
		
		if (Mathf.Approximately(mode, -110)) {		
			LadderModeEnd (false);
		}else {
			if(controller.isGrounded){			
				moveDirection = transform.TransformDirection (Vector3.forward) * moveSpeed;
				

				if (Global.landGround == null) {
					return;
				}

				int[] fallPointNearCheck = MakeMapGm.getPointInfoFromName (Global.landGround.name);
				fallPointNearCheck [0]++;
				fallPointNearCheck [1]++;
				if (gameManager.groundContainer.transform.Find (MakeMapGm.makePointToGoundName (fallPointNearCheck)) != null && Mathf.Approximately(mode, -50)) {
					GameObject nearGround = gameManager.groundContainer.transform.Find (MakeMapGm.makePointToGoundName (fallPointNearCheck)).gameObject;
					float absPosition = Mathf.Abs(nearGround.transform.localPosition.x - controller.transform.localPosition.x);
					if (absPosition <  45) {
						StartCoroutine (JumpAction (0, MakeMapGm.makePointToGoundName (fallPointNearCheck)));
					}
					return;
				}
			}else {
				
				if (Global.landGround == null) {
					return;
				}
				
				int[] fallPoint = MakeMapGm.getPointInfoFromName (Global.landGround.name);
				fallPoint [0]--;
				fallPoint [1]++;
				if (gameManager.groundContainer.transform.Find (MakeMapGm.makePointToGoundName (fallPoint)) == null) {
					if (isMoveMode) {
							StartCoroutine (DominoDivsion ());
					}
				} else {
					Vector3 position = transform.localPosition;
					position.z = -50;
					position.y -= 40;
					transform.localPosition = position;
					isJump = true;
				}
				FallAction ();
			}
		}
	}

	/// <summary>
	/// Hop up to a neighbouring higher tile. It blocks control, poses the carried stick or plays
	/// fallstay, and turns partly sideways. After 0.15 s it tweens the disabled controller 40 units
	/// up to the target ground's x over 0.05 s, then starts a fall so Update's landing check
	/// finishes the jump.
	/// </summary>
	IEnumerator JumpAction(int _direction, string groundName){
		Global.isContorlBlock = true;
		direction = _direction;
		int jumpHeight;
		if (isMoveMode) {
			moveDomino.transform.localPosition = new Vector3 (-0.4f, 4.2f, 3.05f);
			moveDomino.transform.localRotation = Quaternion.Euler (new Vector3 (-7.3f, 86, 64));
			isJump = true;
			jumpHeight = 40;
		} else {
			animation.Play("fallstay");
			animation["run3"].speed = -5;
			jumpHeight = 40;
		}

		if (direction == 0) {
			transform.rotation = Quaternion.Euler (new Vector3 (0, 150, 0));
		} else if (direction == 1) {
			transform.rotation = Quaternion.Euler (new Vector3 (0, 200, 0));
		}
		yield return new WaitForSeconds (0.15f);
		controller.enabled = false;

		TweenPosition tweenPosition = controller.GetComponent<TweenPosition>();
		Vector3 position = controller.transform.localPosition;
		tweenPosition.from = position;
		position.z = -50;
		position.y += jumpHeight;
		position.x = gameManager.groundContainer.transform.Find (groundName).transform.localPosition.x;
		tweenPosition.to = position;

		tweenPosition.ResetToBeginning ();
		tweenPosition.PlayForward ();
		tweenPosition.duration = 0.05f;
		tweenPosition.enabled = true;

		yield return new WaitForSeconds (0.05f);
		controller.enabled = true;
		FallAction();
	}

	/// <summary>
	/// Up input, which the first tutorial allows only when totorialControlLock is 2; it is ignored
	/// in the push lane. After success, at the in door, it starts MissionClear. After a push, it
	/// does nothing outside the ladder lane unless a ladder tile shares landGround's grid point.
	/// </summary>
	public void UpMove(){
		if (gameManager.isTutorialFirst && gameManager.totorialControlLock != 2) {
			return;
		}
		if (Mathf.Approximately(mode, -6)) {
			return;
		}

		if (isSucess && makeMapGm.inDoorControl.GetComponentInChildren<InDoorDetect>().isCharactorDetect) {
			StartCoroutine (MissionClear ());
			return;
		}
		if (gameManager.isPush && !Mathf.Approximately(mode, -110) && gameManager.groundContainer.transform.Find (MakeMapGm.makePointToladderName (MakeMapGm.getPointInfoFromName (Global.landGround.name))) == null) {
			return;
		}
		bool isDetectLadder = false;
		int[] dominoPosition = MakeMapGm.getPointInfoFromName (Global.landGround.name);
		// isDetectLadder is set when no ladder tile exists at the current point; a carrying
		// character in the walk lane then cannot go up.
		if (gameManager.groundContainer.transform.Find (MakeMapGm.makePointToladderName (dominoPosition)) == null) {
			isDetectLadder = true;
		}

		if (Mathf.Approximately(mode, -50) && isMoveMode && isDetectLadder) {
			return;
		}


		if (!isMove) {
			isMove = true;
			if (Mathf.Approximately(mode, -110)) {
				Debug.Log("upClimb4");
				direction = 2;
				ClimbAction (true, 0.8f);
			}else {				
				WalkAction(2);	
			}
		}


		if (Mathf.Approximately(mode, -110)) {
		
			// Trims ladderInfo to its newest entry; for example, three entries leave only the
			// third.
			if (Global.ladderInfo.Count > 1) {
				Global.ladderInfo.RemoveRange (0, Global.ladderInfo.Count - 1);
			}		
			moveDirection = transform.TransformDirection (Vector3.up) * moveSpeed;
		}else{
			if (controller.isGrounded) {
				moveDirection = transform.TransformDirection (Vector3.forward) * moveSpeed;
			}
		}
	}

	/// <summary>
	/// Down input, which the first tutorial allows only when totorialControlLock is 3. In the walk
	/// lane it needs at least one ladderInfo entry, and while isLadderDownFirst is set it only
	/// idles. Otherwise it starts the climb-down or walk-down pose, moving along Vector3.down on
	/// the ladder and forward on the ground.
	/// </summary>
	public void DownMove(){

		if (gameManager.isTutorialFirst && gameManager.totorialControlLock != 3) {
			return;
		}
		if (Global.ladderInfo.Count == 0 && Mathf.Approximately(mode, -50)) {
			return;
		}

		if (isLadderDownFirst) {
			NormalAction ();
			return;
		}

		if (!isMove) {
			isMove = true;
			if (Mathf.Approximately(mode, -110)) {
				direction = 3;
				ClimbAction (false, 0.8f);
			}else {
				WalkAction(3);
			}
		}

		if (Mathf.Approximately(mode, -110)) {
		
			if (Global.ladderInfo.Count > 1) {
				Global.ladderInfo.RemoveRange (0, Global.ladderInfo.Count - 1);
			}
			moveDirection = transform.TransformDirection (Vector3.down) * moveSpeed;

		}else {
			if (controller.isGrounded ) {
				moveDirection = transform.TransformDirection (Vector3.forward) * moveSpeed;
			}

		}
	}

	/// <summary>
	/// Landing after a fall. It blocks control and turns partly sideways after a left or right
	/// fall. A plain fall plays fallstay to its end; after a jump, a carrying character plays
	/// objmove from 95% and an empty-handed one waits one frame. It then releases control unless
	/// the success sequence or isControlLock holds it, and idles.
	/// </summary>
	IEnumerator fallStay(){
		MasterAudio.PlaySound ("fallstay");
		Global.isContorlBlock = true;
		animation ["fallstay"].speed = 5;
		if (direction == 0) {
			transform.rotation = Quaternion.Euler (new Vector3 (0, 150, 0));
		} else if (direction == 1) {
			transform.rotation = Quaternion.Euler (new Vector3 (0, 200, 0));
		}

		if (!isJump) {
			animation.Play ("fallstay");
			while (animation.IsPlaying ("fallstay")) {
				yield return null;
			}	
		}else {
			
			if(isMoveMode){
				animation.Play ("objmove");		
				animation ["objmove"].speed = 1;
				animation ["objmove"].normalizedTime = 0.95f;
				animation ["objmove"].wrapMode = WrapMode.Once;
				while (animation.IsPlaying ("objmove")) {
					yield return null;
				}
			}else {
				yield return null;
			}
			isJump = false;
		}
		if (!isSucessAction && !isControlLock) {
			Global.isContorlBlock = false;
		}
		NormalAction ();

	}

	/// <summary>
	/// Fatal fall. isGameOver is set before the first yield, so SuccessAction stops and Update's
	/// depth check cannot start this twice. It then blocks control, returns to the walk lane, stops
	/// the timer and shake, plays falldie, and after 0.5 s calls Die before waiting for the clip.
	/// </summary>
	public IEnumerator fallDie(string reason){
		isGameOver = true;
		yield return null;
		Global.isContorlBlock = true;
		NormalAction ();
		MoveModeZSetting ();
		cameraShake.isShake = false;
		gameManager.exitLabel.SetActive (false);
		gameManager.isTimeStop = true;
		MasterAudio.StopBus ("move");
		cameraZoom.isFocus = true;
		animation.Play ("falldie");		
		animation ["falldie"].speed = 1.4f;
		transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));

		yield return new WaitForSeconds (0.5f);

		Die (reason);

		while (animation.IsPlaying ("falldie")) {
			
			yield return null;
		}
    }

	/// <summary>
	/// Common failure end: it stops the timer and every bus, blocks control, opens the failure
	/// result, and sets the reason label's localization key, such as FAIL1 for a fall or FAIL5 for
	/// running out of moves.
	/// </summary>
	void Die(string reason){
		MasterAudio.PlaySound ("fail");
		cameraShake.isShake = false;
		gameManager.exitLabel.SetActive (false);
		gameManager.isTimeStop = true;
		Global.isContorlBlock = true;
		gameManager.ResultPop (false);
		AllStopSound ();
		Debug.Log ("Die:" + reason);
		SL_NGUILabel reasonLabel = gameManager.reasonLabel.GetComponent<SL_NGUILabel> ();
		reasonLabel.localizedKey = reason;
		reasonLabel.Notify ();
	}

	/// <summary>
	/// Writes the tip key only when it changes, so Update can call this every frame without
	/// notifying the label each time.
	/// </summary>
	void TipLabelChange(string key){
		if (gameManager.TipLabel.GetComponent<SL_NGUILabel> ().localizedKey == key) {
			return;
		}
		SL_NGUILabel tipLabel = gameManager.TipLabel.GetComponent<SL_NGUILabel> ();
		tipLabel.localizedKey = key;
		tipLabel.Notify ();
	}

	/// <summary>
	/// Per frame, it first sets the action button and tip for the state: carrying, dancing,
	/// standing on a domino tile, or none. It then checks for deaths and landings, applies gravity,
	/// and moves the controller, switching lanes for up and down moves.
	/// </summary>
	void Update(){
		if (isMoveMode) {
		
			if (Global.landGround != null && !Global.landGround.GetComponentInChildren<GroundDetect>().isDomino) {
				GameButton.SetActive (true);
				UISprite buttonImage = GameButton.GetComponent<UISprite> ();
				buttonImage.spriteName = "pickdown_btn";
				TipLabelChange ("MAIN TIP12");
			} else {
				GameButton.SetActive (false);
			}
		} else if (isDanceTime) {
			UISprite buttonImage = GameButton.GetComponent<UISprite> ();
			GameButton.SetActive (true);
			TipLabelChange ("MAIN TIP15");
			buttonImage.spriteName = "skip_btn";
		} else if (Global.landGround != null &&  Global.landGround.GetComponentInChildren<GroundDetect>().isDomino) {
			UISprite buttonImage = GameButton.GetComponent<UISprite> ();
			if (Mathf.Approximately(mode, -50)) {
				if(gameManager.stickControl != null){					
					StickControl stickControl = gameManager.stickControl.GetComponent<StickControl>();
					if(stickControl.isStarted){						
						GameButton.SetActive (false);
					}else {
						GameButton.SetActive (true);
					}
				}else {
					GameButton.SetActive (true);
				}
				if (gameManager.isTutorialFirst && gameManager.iMission == 8) {
					buttonImage.spriteName = "skip_btn";
					
				} else {
				buttonImage.spriteName = "pickup_btn";
					// Each Find result is checked for null before the StickControl type is read.
					if (Global.landGround != null && MakeMapGm.makePointToDominoName (MakeMapGm.getPointInfoFromName (Global.landGround.name)) != null	 && gameManager.StickContainer.transform.Find (MakeMapGm.makePointToDominoName (MakeMapGm.getPointInfoFromName (Global.landGround.name))) != null && gameManager.StickContainer.transform.Find (MakeMapGm.makePointToDominoName (MakeMapGm.getPointInfoFromName (Global.landGround.name))).GetComponent<StickControl> () != null) {

						StickControl.StickType type = gameManager.StickContainer.transform.Find (MakeMapGm.makePointToDominoName (MakeMapGm.getPointInfoFromName (Global.landGround.name))).GetComponent<StickControl> ().stickType;

						if (type == StickControl.StickType.complete) {
							TipLabelChange ("MAIN TIP1");
						} else if (type == StickControl.StickType.infinite) {
							TipLabelChange ("MAIN TIP2");
						} else if (type == StickControl.StickType.wall) {
							TipLabelChange ("MAIN TIP3");
						} else if (type == StickControl.StickType.up) {
							TipLabelChange ("MAIN TIP4");
						} else if (type == StickControl.StickType.emptyFill) {
							TipLabelChange ("MAIN TIP5");
						} else if (type == StickControl.StickType.twin) {
							TipLabelChange ("MAIN TIP6");
						} else if (type == StickControl.StickType.remover) {
							TipLabelChange ("MAIN TIP7");
						} else if (type == StickControl.StickType.delay) {
							TipLabelChange ("MAIN TIP8");
						} else if (type == StickControl.StickType.gone) {
							TipLabelChange ("MAIN TIP9");
						} else if (type == StickControl.StickType.airWalk) {
							TipLabelChange ("MAIN TIP10");
						} else if (type == StickControl.StickType.normal) {
							TipLabelChange ("MAIN TIP11");
						}
					}
				}
			}else if(Mathf.Approximately(mode, -6)){
					GameButton.SetActive (true);
					TipLabelChange ("MAIN TIP14");
					buttonImage.spriteName = "push_btn";
			}else{
				GameButton.SetActive (false);
			}
		} else {
			if (Mathf.Approximately (mode, -6)) {
				TipLabelChange ("MAIN TIP13");
			} else {
				TipLabelChange ("MAIN TIP16");	
			}
			GameButton.SetActive (false);
		}

		if (gameManager.isTutorialFirst && !gameManager.totorialButtonLock) {
			GameButton.SetActive (false);
		}
		// A y below -100 counts as falling out of the map. fallDie sets isGameOver at once, so
		// this check starts it only once.
		if (transform.localPosition.y < -100 && !isGameOver) {
			MasterAudio.PlaySound ("falldiedeep");
			StartCoroutine (fallDie ("FAIL1"));
		}
		// Landing: the character is grounded in the walk lane while the fall clip is enabled and
		// control is blocked, as FallAction leaves it. A drop of more than 300 kills; for example,
		// a start of 400 and a landing at 80 is 320. A smaller drop plays the landing. The return
		// skips this frame's movement.
		if (controller.isGrounded && Mathf.Approximately(mode, -50) && animation ["fall"].enabled && Global.isContorlBlock) {
			if (CharacterPositionAirY - transform.localPosition.y > 300) {
				MasterAudio.PlaySound ("falldie");
				StartCoroutine (fallDie ("FAIL1"));

			} else {
				StartCoroutine (fallStay ());
			}
			return;
		}
		// Gravity builds outside the ladder lane: gravity 100 at 60 frames per second lowers y
		// velocity by about 1.67 each frame.
		if (!Mathf.Approximately(mode,-110)) {
			moveDirection.y -= gravity * Time.deltaTime;
		}

		// With no move input the controller still moves, so gravity and any leftover velocity keep
		// acting.
		if (!isMove) {
			controller.Move (moveDirection * Time.deltaTime);
		}else {

			if (direction == 2) {
				if (Mathf.Approximately(mode, -110)) {
					// On the ladder the capsule shrinks to 0.1 height, and when ladderInfo empties
					// the climb ends by stepping off onto landGround.
					controller.height = 0.1f;
					if (Global.ladderInfo.Count == 0) {
						LadderModeEnd (true);
					} else {	
						controller.Move (moveDirection * Time.deltaTime);
					}

				}else{
					bool isDetectLadder = false;
					int[] dominoPosition = MakeMapGm.getPointInfoFromName (Global.landGround.name);
					if (gameManager.groundContainer.transform.Find (MakeMapGm.makePointToladderName (dominoPosition)) == null) {
						isDetectLadder = true;
					}
					
					// Going up from the walk lane with a ladder entry and a ladder tile at the
					// current point: x snaps to the newest ladder, y rises 5, and z moves to -110,
					// the ladder lane.
					if(Global.ladderInfo.Count > 0 && !Mathf.Approximately(mode, -110) && !Mathf.Approximately(mode, -6) && !isDetectLadder){
						
						MasterAudio.StopBus("move");
						controller.height = 0.1f;
						Vector3 position = controller.transform.localPosition;
						position.x = 	Global.ladderInfo [Global.ladderInfo.Count - 1].transform.localPosition.x;
						isLadderDownFirst = true;
						position.y += 5;
						position.z = -110;
						controller.transform.localPosition = position;
						mode = -110;
						ClimbAction (false, 0.8f);
						
					}else{
						// Otherwise walking up moves +z from the walk lane toward the push lane
						// with control blocked. Once z passes -6, it is snapped to exactly -6, for
						// example from -50 onward each frame.
						if(transform.localPosition.z <= -6){
							Global.isContorlBlock = true;
							controller.Move (moveDirection * Time.deltaTime);
							if(Global.isDominoDetect){

								// A detected stick within 20 units in x sets the player exactly 20
								// units away on the near side. For example, stick 100 and player
								// 90 give 10, so the player goes to x 80 and isRightStart is true.
								float detectXpositionValue = gameManager.stickControl.transform.localPosition.x - controller.transform.localPosition.x;
								if(detectXpositionValue <= 20 && detectXpositionValue >= 0){								
									gameManager.isRightStart= true;
									Vector3 playerPosition = controller.transform.localPosition;
									playerPosition.x = gameManager.stickControl.transform.localPosition.x - 20;
									controller.transform.localPosition = playerPosition;
								}else	if(detectXpositionValue >= -20 && detectXpositionValue < 0){
									gameManager.isRightStart= false;
									Vector3 playerPosition = controller.transform.localPosition;
									playerPosition.x = gameManager.stickControl.transform.localPosition.x + 20;
									controller.transform.localPosition = playerPosition;
								}else if(detectXpositionValue >= 0){
									gameManager.isRightStart= true;
								}else{
									gameManager.isRightStart= false;
								}
							}
						}else{
							if(!isControlLock){
								Global.isContorlBlock = false;
							}
							Vector3 position = transform.localPosition;
							position.z = -6;
							transform.localPosition = position;
							mode = -6;
							NormalAction ();
						}
					}
				}
				if (gameManager.isTutorialFirst) {
					if (gameManager.iMission == 10) {
						gameManager.iMission = 11;
						gameManager.TutorialMission(gameManager.iMission, 99, new Vector3(-284, 148, -100),false,true);
					}
				}
			} else if (direction == 3) {
			
				// On the ladder with no ladder entry left, the character is raised 20 units.
				if (Global.ladderInfo.Count == 0 && Mathf.Approximately(mode, -110)) {
					Vector3 charactorY = controller.transform.localPosition;
					charactorY.y = controller.transform.localPosition.y + 20;
					controller.transform.localPosition = charactorY;
				}
			
				if(Global.ladderInfo.Count > 0 && !Mathf.Approximately(mode, -110) && !Mathf.Approximately(mode, -6)){

					MasterAudio.StopBus("move");
					controller.height = 0.1f;
					Vector3 position = controller.transform.localPosition;
					position.x = 	Global.ladderInfo [Global.ladderInfo.Count - 1].transform.localPosition.x;
					// The ladder's first grid index matching landGround's means the ladder starts
					// on this level, so the player goes 5 up and isLadderDownFirst is set;
					// otherwise the player goes 40 down.
					if(MakeMapGm.getPointInfoFromName(Global.ladderInfo[Global.ladderInfo.Count - 1].name)[0] == MakeMapGm.getPointInfoFromName(Global.landGround.name)[0]){
						isLadderDownFirst = true;
						position.y += 5;

					}else{
						position.y -= 40;
					}
					position.z = -110;
					controller.transform.localPosition = position;
					mode = -110;
					ClimbAction (false, 0.8f);
					
				}else{
					if (Mathf.Approximately(mode, -110)) {

						controller.height = 0.1f;
						Debug.Log("Global.ladderInfo.Count:" + Global.ladderInfo.Count);
						if (Global.ladderInfo.Count == 0) {
							LadderModeEnd (true);
						} else {
							// With one ladder entry left at index 0, or with no ladder tile three
							// first-index steps lower, a ladder more than 70 units above the
							// player ends the climb. For example, ladder y 200 and player y 120
							// give 80. landGround then becomes the ground at the ladder's own
							// point.
							if(Global.ladderInfo.Count == 1){
								int[] ladderPoint = MakeMapGm.getPointInfoFromName(Global.ladderInfo [0].name);
								Debug.Log("name: " + Global.ladderInfo [0].name + "ladderPointY: "+ ladderPoint [0]);
								int tempPoint = ladderPoint [0];
								if(ladderPoint [0] > 0){
									ladderPoint [0] -= 3;
								}
								if((tempPoint == 0) || gameManager.groundContainer.transform.Find(MakeMapGm.makePointToladderName(ladderPoint)) == null && Mathf.Approximately(mode,-110)){																		
									float detectPostionValue = Global.ladderInfo[0].transform.localPosition.y - controller.transform.localPosition.y;
									Debug.Log("ladder:" +Global.ladderInfo [0].transform.localPosition.y  +  " player: " + controller.transform.localPosition.y + "  abs:" + detectPostionValue );
									if(detectPostionValue > 70){
										ladderPoint [0] = tempPoint;
										Global.landGround = gameManager.groundContainer.transform.Find(MakeMapGm.makePointToGoundName(ladderPoint)).gameObject;

									LadderModeEnd (true);
									return;

									}

								}
							}
							
							controller.Move (moveDirection * Time.deltaTime);
							if (gameManager.isTutorialFirst) {
								if (gameManager.iMission == 2) {
									gameManager.TutorialMission(3,2,new Vector3(214,150,-100),true);
								}
							}
						}
					}else{
						// Walking down from the push lane moves -z with control blocked. Once z
						// drops below -50, it is snapped to -50 and the walk lane resumes.
						if(transform.localPosition.z >= -50){
							controller.Move (moveDirection * Time.deltaTime);
							Global.isContorlBlock = true;
						}else{
							if(!isControlLock){
								Global.isContorlBlock = false;
							}
							Vector3 position = transform.localPosition;
							position.z = -50;
							transform.localPosition = position;
							mode = -50;
							NormalAction ();
						}
					}
					
				}
			} else if (direction == 0 || direction == 1) {
				// Moving sideways on the ladder with no entry left leaves the ladder sideways.
				if (Global.ladderInfo.Count == 0 && Mathf.Approximately (mode, -110)) {
					LadderModeEnd (false);
				}
				controller.Move (moveDirection * Time.deltaTime);
			}
		}

	}

	/// <summary>
	/// Restores the capsule centre y and height from controlCeter and controlHeight.
	/// </summary>
	void CharactorAreaReset(){
		Vector3 center = controller.center;
		center.y = controlCeter;
		controller.center = center;
		controller.height = controlHeight;
	}

	/// <summary>
	/// Leaves the ladder for the walk lane. The player is placed 6 units above landGround when
	/// stepping off or when no ladder trigger is left, or 50 units below the last trigger when
	/// dropped sideways.
	/// </summary>
	void LadderModeEnd(bool isUpDown){		
		isLadderDownFirst = true;
		CharactorAreaReset ();
		Vector3 position = controller.transform.localPosition;
		if (isUpDown || direction == 2 || Global.ladderInfo.Count == 0) {
			position.x = Global.landGround.transform.localPosition.x;
			position.y = Global.landGround.transform.localPosition.y + 6;
		} else {
			position.x = Global.ladderInfo [Global.ladderInfo.Count - 1].transform.localPosition.x;
			position.y = Global.ladderInfo [Global.ladderInfo.Count - 1].transform.localPosition.y - 50;
		}
		position.z = -50;
		controller.transform.localPosition = position;
		mode = -50;
		// isMove is cleared so that Update's next frame takes the no-input branch.
		StartCoroutine (LadderStayAction ());
		isMove = false;

	}

	/// <summary>
	/// Step-off pose after a ladder. It idles, faces yaw 0, plays fallstay2 at 1.5x with a carried
	/// stick in its ladder pose, and blocks control until the clip ends unless the success sequence
	/// runs. It then releases control unless isControlLock is set.
	/// </summary>
	IEnumerator LadderStayAction(){
		NormalAction ();
		MasterAudio.PlaySound ("ladderstay");
		transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 0));	
		animation.Play ("fallstay2");	
		if (isMoveMode) {
			moveDomino.transform.localPosition = new Vector3 (2.7f, 3.8f, 0.7f);
			moveDomino.transform.localRotation = Quaternion.Euler (new Vector3 (48.7f, 84.7f, 33.3f));
		}
		animation ["fallstay2"].speed = 1.5f;
		if(!isSucessAction){
			Global.isContorlBlock = true;
		}
		while(animation.IsPlaying("fallstay2")){
			yield return null;
		}
		if (!isControlLock) {
			Global.isContorlBlock = false;
		}
	}

}
