/*
 * Simulates one domino stick as a Unity physics body: a player call or a collision with another
 * stick starts it, FixedUpdate then pushes it with torque and force that depend on stickType while
 * watching its rotation, height and velocity, and EndStick freezes it once it stops or hits the
 * next stick. Grid points are parsed from object names through MakeMapGm helpers, and the last
 * ground touched sets limitY, the height at which the stick is snapped to a grid column and locked
 * as being in the air. OnCollisionEnter routes each contact by stickType: IsGroundCheck handles
 * ground contacts first, and AddConflict filters out repeat contacts through conflictList. Results
 * go to MakeMapGm, through SendResult when the stick falls or explodes and through CheckProc when
 * a complete stick ends. Start fills gm, conflictList, the containers and the ground data that all
 * later callbacks read.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class StickControl : MonoBehaviour {

	public bool isRight = true;

	public bool isStarted;

	/// <summary>
	/// Selects the branch in OnCollisionEnter and FixedUpdate; none has no OnCollisionEnter branch,
	/// so collisions never start or end such a stick.
	/// </summary>
	public enum StickType{
		none,
		normal,
		infinite, //무한
		up, //위만
		airWalk, //공중사라지기
		complete, //성공돌1
		delay, //딜레이
		twin, //쌍둥이
		remover, //체인지
		emptyFill, //끊겨있는거 채우기
		wall, //벽
		gone //갔다사라짐
	}
	public StickType stickType;
	public bool isStoped;
	/// <summary>
	/// Names of objects currently counted as touching; AddConflict adds a name and OnCollisionExit
	/// removes it, so a second contact by the same name while still listed is not acted on again.
	/// </summary>
	List<string> conflictList;
	public bool isAir;
	public bool isAirPass;
	public bool isSpecialLog;
	public bool velStart;
	Vector3 vZero = new Vector3 (0f, 0f, 0f);

	public string SpecialLogName = "domino_0|16";
	public bool upStickUsed;
	/// <summary>
	/// Written only by EndStick with the type it is given; FixedUpdate skips its right-angle
	/// kinematic lock for 5 and 6 because EndStick already makes those kinematic.
	/// </summary>
	public int endType; //1:일반, 2 : 무한, 3: 공중부양, 4: 쌍둥이, 5: 스태틱, 6:꼭대기,

	GameObject stickContainer;
	GameObject groundContainer;

	/// <summary>
	/// Grid point parsed from a name; index 1 is the coordinate shifted by one when the stick tips
	/// sideways, and its x position is taken from it.
	/// </summary>
	int[] myPoint;
	int[] lastGroundPoint;
	/// <summary>
	/// Local y of the last ground; FixedUpdate compares the cached y against it to trigger the air
	/// lock, and IsGroundCheck moves it by 100 to postpone that lock.
	/// </summary>
	float limitY;
	RigidbodyConstraints myConstrains; //멈출때의 회전체크를 위함.
	GameObject lastGround;
	string lastGroundNm;
	bool isDestroyCalled;
	bool isStopCheckStart;
	float z;
	public float y;
	/// <summary>
	/// Also read by the right-angle lock after the stick stops, so it keeps the last value measured
	/// before stopping.
	/// </summary>
	bool speedZeroCheck = true; //처음 0가끔 있어서..
	bool isDelayRevert;
	_GameManager gm;
	StickControl otherStick;

	public bool isStartWait;

	// Use this for initialization
	void Start () {
		// The stick takes its own point, then the ground with the matching name; if no such ground
		// exists, lastGround stays null and limitY stays 0.
		myPoint = MakeMapGm.getPointInfoFromName(transform.name);
		SetLastGroundInfo(GameObject.Find(MakeMapGm.makePointToGoundName(myPoint)));
		stickContainer = GameObject.Find("StickContainer");
		groundContainer = GameObject.Find("GroundContainer");
		gm = GameObject.Find("_GM").GetComponent<_GameManager>();
		conflictList = new List<string>();
		myConstrains = rigidbody.constraints;
		if(stickType == StickType.up){
			// Up sticks ignore the prefab's constraints and restore this set whenever
			// IsGroundCheck or AddConflict resets them.
			myConstrains = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		}
	}
	static readonly System.DateTime Jan1st1970 = new System.DateTime
	(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
	
	/// <summary>
	/// Milliseconds since the Unix epoch in UTC.
	/// </summary>
	public static long CurrentTimeMillis(){
		return (long)(System.DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
	}

	/// <summary>
	/// A null ground leaves every field unchanged; otherwise myPoint is replaced by the ground's
	/// point, so the stick's point follows the ground it lands on.
	/// </summary>
	public void SetLastGroundInfo(GameObject go){
		if(go == null){
			return;
		}
		lastGround = go;
		lastGroundNm = lastGround.name;
		lastGroundPoint = MakeMapGm.getPointInfoFromName(lastGroundNm);
		limitY = lastGround.transform.localPosition.y;
		myPoint = MakeMapGm.getPointInfoFromName(lastGroundNm);
	}

	/// <summary>
	/// positionRefresh is not read; this behaves exactly like the one-argument overload.
	/// </summary>
	public void SetLastGroundInfo(bool positionRefresh, GameObject go){
		if(go == null){
			return;
		}
		SetLastGroundInfo(go);
	}

	/// <summary>
	/// Only wall and delay sticks react; they become kinematic 0.3 seconds later.
	/// </summary>
	public void PlayerMoveEnd(){
		if(stickType == StickType.wall || stickType == StickType.delay){
			StartCoroutine(DelayKinematic());
		}
	}

	IEnumerator DelayKinematic(){
		yield return new WaitForSeconds(0.3f);
		rigidbody.isKinematic = true;
	}

	// Update is called once per frame
	void Update () {
		// FixedUpdate reads these cached values, so they can lag one physics step behind;
		// eulerAngles.z lies in [0, 360).
		z = transform.localRotation.eulerAngles.z;
		y = transform.localPosition.y;
	}

	void FixedUpdate(){
		// Before any motion is seen, a zero velocity only sets isStartWait; the first nonzero
		// velocity sets velStart; after that, zero velocity ends the stick with type 5, except an
		// up stick standing at z near 0.
		if(isStopCheckStart && isStarted && !isStoped){
			speedZeroCheck = V3Equal(rigidbody.velocity, vZero);
			if(!velStart && speedZeroCheck){
				isStartWait = true;
			}else if(!velStart && !speedZeroCheck){
				isStartWait = false;
				velStart = true;
			}else if(velStart && speedZeroCheck){
				if(stickType == StickType.up && Mathf.Approximately(z, 0)){

				}else{
					EndStick(5);
				}
			}else if(stickType == StickType.up && y > 850f ){
				EndStick(6);
			}
		}

		//일반 스틱들 초기에는 rigidbody가 날아가고 있는중이라 아래 로직에 안걸림, 걸리도록 또 로직을 돌림
		if(isStoped && endType != 5 && endType != 6 && !rigidbody.isKinematic){
			// Example: a stopped stick at z = 89.5 with zero speed becomes kinematic, while one at
			// z = 95 stays dynamic.
			if(88f < z && z < 92f || 268f < z && z < 272f){
				if(speedZeroCheck){
					rigidbody.isKinematic = true;
				}
			}
		}
		
		// Runs on every physics step while y stays below -50, reporting FAIL7 each time and
		// skipping all later logic.
		if(y < -5 * 10){
			if(this.stickType == StickType.infinite){
				MasterAudio.StopBus("domino");
			}
			SendResult(false, "FAIL7");
			return;
		}
		
		if(stickType == StickType.up && isStarted && !isStoped){
			// Gravity is off for started up sticks, so this constant lift moves them upward.
			float upForce = 120f;
			rigidbody.AddForceAtPosition(Vector3.up * upForce * Time.fixedDeltaTime, transform.position);
		}
		if(!isStarted || isStoped){
			return;
		}

		// On its first started step it destroys the ground at its own point and itself; Destroy is
		// deferred to the end of the frame, so the code below still runs.
		if(stickType == StickType.remover){
			if(isStarted && !isStoped){
				Vector3 cur = transform.localPosition;
				if(isRight){	
					isStoped = true;
					int[] curPt = MakeMapGm.getPointInfoFromName(gameObject.name);
					Destroy(GameObject.Find(MakeMapGm.makePointToGoundName(new int[]{curPt[0], curPt[1]})));
					DestroyStick (gameObject);
				}else{
					isStoped = true;
					int[] curPt = MakeMapGm.getPointInfoFromName(gameObject.name);
					Destroy(GameObject.Find(MakeMapGm.makePointToGoundName(new int[]{curPt[0], curPt[1]})));
					DestroyStick (gameObject);
				}
				// The last stick that touched this one, unless it is an up stick, takes over this
				// position and point, upright, with its x position and rotation frozen.
				if(otherStick != null && otherStick.stickType != StickType.up ){
					otherStick.myPoint = myPoint;
					otherStick.transform.localPosition = cur;
					otherStick.transform.rotation = Quaternion.identity;
					otherStick.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | 
						RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
				}
			}
		}else if(stickType == StickType.emptyFill && isStarted && !isStoped){
			// Tipping past 70 degrees from upright: going right, z falls below 290 (e.g. 285 fills
			// point [a, b+1]); going left, z rises above 70.
			float deviance = 70f;
			if(isRight && (180 < z && z < 360-deviance) ){
				isStoped = true;
				int[] curPt = MakeMapGm.getPointInfoFromName(gameObject.name);
				GameObject newGoundInfo = AddGround(new int[]{curPt[0], curPt[1] + 1});
				// The new ground and the last ground go to gm together before this stick removes
				// itself.
				gm.GroundDectedCtr(new GroundDetect[]{newGoundInfo.GetComponentInChildren<GroundDetect>(), lastGround.GetComponentInChildren<GroundDetect>()});
				DestroyStick (gameObject);
			}
			else if(!isRight && (180 > z && z > deviance) ){
				isStoped = true;
				int[] curPt = MakeMapGm.getPointInfoFromName(gameObject.name);
				GameObject newGoundInfo = AddGround(new int[]{curPt[0], curPt[1] - 1});
				gm.GroundDectedCtr(new GroundDetect[]{newGoundInfo.GetComponentInChildren<GroundDetect>(), lastGround.GetComponentInChildren<GroundDetect>()});
				DestroyStick (gameObject);
			}
		}

		// A non-up stick whose height drops to limitY moves one column in its direction (only if a
		// ground is known), snaps to that column's x, stands upright and keeps only Y and Z
		// motion; isAir then makes every later step return early.
		if(stickType != StickType.up && !isAirPass && !isAir && y <= limitY ){
			Vector3 cur = transform.localPosition;
			isAir = true;
			if(lastGround != null){
				myPoint[1] = isRight? myPoint[1] + 1: myPoint[1] - 1;
			}
			cur = transform.localPosition;
			cur.x = MakeMapGm.GetTransformPositionFromPoint(myPoint)[0];
			transform.localPosition = cur;
			transform.rotation = Quaternion.identity;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | 
				RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}else if(stickType == StickType.up && !isAir && y >= limitY){
			Vector3 cur = transform.localPosition;
			isAir = true;
			Debug.Log("air lock up!!!" + lastGroundNm);
			int[] ssPoint2 = MakeMapGm.getPointInfoFromName(transform.name);
			if(ssPoint2[0] != myPoint[0] || ssPoint2[1] != myPoint[1]){
				myPoint[1] = isRight? myPoint[1] + 1: myPoint[1] - 1;
				Debug.Log("air my point : " + myPoint[0] + ", " + myPoint[1] + ", z:" + z);
			}
			cur = transform.localPosition;
			cur.x = MakeMapGm.GetTransformPositionFromPoint(myPoint)[0];
			transform.localPosition = cur;
			transform.rotation = Quaternion.identity;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionX | 
				RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}else if(isAirPass){
			// isAirPass, set by IsGroundCheck, suppresses the air lock until the stick is more
			// than 20 above its last ground.
			if(lastGround.transform.localPosition.y + 20 < y){
				isAirPass = false;
			}
		}
		if(isAir){ //전에 쌓인게 날라갈때 부착됨.
			return;
		}
		if(stickType == StickType.infinite || stickType == StickType.airWalk){ //안넘어진로직
			if(isStarted && !isStoped){
				// Torque is negative for right, so z decreases from 360 as the stick tips right.
				rigidbody.AddTorque(0, 0, (isRight? -100f:100f) * Time.fixedDeltaTime);
			}
		}else if(stickType == StickType.up){ //위만, 양쪽이라 양쪽 다 체크하도록.
			if(isStarted && !isStoped){
				float deviance = 100; //90도에서부터 오차율
				// Lift plus torque while near upright (right: z in [0, 15] or [260, 360]); the
				// torque sign is opposite to the one normal sticks get for the same direction.
				if(isRight && ( (0 <= z && z <= 15) || (360 - deviance <= z && z <= 360) )){
					rigidbody.AddForceAtPosition(Vector3.up * 200 * Time.fixedDeltaTime, transform.position);
					rigidbody.AddTorque(0, 0, 30 * Time.fixedDeltaTime);
				}else if(!isRight && ((360 >= z && z >= 345f ) || (0 <= z && z <= deviance) )){
					rigidbody.AddForceAtPosition(Vector3.up * 200 * Time.fixedDeltaTime, transform.position);
					rigidbody.AddTorque(0, 0, -30 * Time.fixedDeltaTime);
				}
			}
			
		}else if(isStarted && !isStoped){ //일반로직
			// Torque only inside the window (right: z in [0, 15] or [210, 360]); at z = 200 going
			// right no torque is added and gravity alone acts.
			float deviance = 150; //90도에서부터 오차율
			SpecialNameLog("## " + z);
			if(isRight && ( (0 <= z && z <= 15) || (360 - deviance <= z && z <= 360) )){
				rigidbody.AddTorque(0, 0, -100 * Time.fixedDeltaTime);
			}else if(!isRight && ((360 >= z && z >= 345f ) || (0 <= z && z <= deviance) )){
				SpecialNameLog("AddTorque " + z);
				rigidbody.AddTorque(0, 0, 100 * Time.fixedDeltaTime);
			}
		}
	}
	
	public bool V3Equal(Vector3 A, Vector3 B)
	{
		// A velocity counts as zero when its squared length is at most 0.00001, i.e. a speed up to
		// about 0.0032.
		return Vector3.SqrMagnitude(A - B) <= 0.00001f;
	}
	
	void IsStopCheck(){ //위만 체크
		isStopCheckStart = true;
	}

	/// <summary>
	/// Twin sticks ignore this call; delay sticks start after 1.1 seconds; all others start at once
	/// as a non-ground start.
	/// </summary>
	public void StartFromPlayer(bool right){ //비동기 스틱이 바로 시작되지 않도록 얘 호출.
		if(stickType == StickType.twin){
			return;
		}else if(stickType == StickType.delay){
			StartCoroutine(DelayStartFromPlayer(right));
		}else{
			StartFromPlayer(right, false);
		}
	}

	/// <summary>
	/// Marks the stick so EndStick skips removing its detector child; objects without StickControl
	/// are left alone.
	/// </summary>
	void DestroyStick(GameObject stickObject){
		StickControl sc = stickObject.GetComponent<StickControl>();
		if(sc == null){
			return;
		}
		sc.isDestroyCalled = true;
		Destroy(stickObject);
	}

	/// <summary>
	/// type is only logged; both objects are destroyed and FAIL6 is reported.
	/// </summary>
	public void StartBoom(GameObject other, int type){ //충돌?
		Debug.Log("StartBoom type : " + type + ", " + transform.name);
		gm.BoomEffect(transform);
		if(other != null){
			Destroy(other);
		}
		Destroy(gameObject);
		SendResult(false, "FAIL6");
	}

	/// <summary>
	/// Waits three frames after a ground transfer before restarting as a ground start.
	/// </summary>
	IEnumerator StartFromGround(bool right){
		yield return 0;
		yield return 0;
		yield return 0;
		StartFromPlayer(right, true);
	}

	void StartFromPlayer(bool right, bool isGroundStart ){ //실제 시작
		// Makes the body dynamic again and clears velStart, so the stop check waits for new motion
		// instead of ending at once.
		if(isGroundStart){ //jump방지
			rigidbody.isKinematic = false;
			velStart = false;
		}
		isStarted = true;
		isStoped = false;
		isRight = right;
		if(stickType == StickType.up){
			rigidbody.useGravity = false;
		}
		// Ground restarts keep the existing constraints and sound; infinite sticks never enable
		// the stop check, so they end only through collisions or falling.
		if(!isGroundStart){
			if(stickType == StickType.airWalk){
				// Air-walk sticks can then move only along X and rotate only around Z.
				rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | 
					RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
				IsStopCheck();
			}else if(stickType != StickType.infinite){
				IsStopCheck();
			}else if(stickType ==  StickType.infinite){
				MasterAudio.StopBus("domino");
				StartCoroutine( DelaySound("dominoinfinite") );
			}
		}
	}

	void StartFromStick(Collision other){
		// A stick hit by an airborne stick in the same column index explodes instead of starting.
		if(otherStick.isAir && otherStick.myPoint[1] == myPoint[1]){
			StartBoom(other.gameObject, 3);
			return;
		}
		if(otherStick == null){
			return;
		}
		bool otherRight = otherStick.isRight;
		isStarted = true;
		// The started stick inherits the hitting stick's direction.
		isRight = otherRight;
		if(stickType == StickType.up){
			rigidbody.useGravity = false;
			IsStopCheck();
		}else if(stickType == StickType.airWalk){
			rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | 
				RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
			IsStopCheck();
		}else if(stickType != StickType.infinite){
			IsStopCheck();
		}
	}

	void OnDestroy(){ 
		// Any destroyed stick clears the shared flag.
		if(Global.isDominoDetect){
			Global.isDominoDetect = false;
		}
	}
	
	/// <summary>
	/// Direction is set at once, but the body becomes dynamic and started only after 1.1 seconds;
	/// an already started stick is unchanged.
	/// </summary>
	IEnumerator DelayStartFromPlayer(bool right){
		if(!isStarted){
			isStartWait = true;
			isRight = right;
			yield return new WaitForSeconds(1.1f);
			rigidbody.isKinematic = false;
			isStarted = true;
			IsStopCheck();
		}else{
			yield return null;
		}
	}

	IEnumerator DelayStartFromStick(Collision other){
		if(!isStarted){
			isStartWait = true;
			if(otherStick.isAir && otherStick.myPoint[1] == myPoint[1]){
				StartBoom(other.gameObject, 1);
			}else{
				yield return 0;
				yield return 0;
				yield return 0;
				// After three frames the direction is copied from the hitting stick, reversed if
				// that stick had bounced off a fix stick.
				isRight = otherStick.isDelayRevert ? !otherStick.isRight : otherStick.isRight;
				yield return new WaitForSeconds(1.1f);
				rigidbody.isKinematic = false;
				isStarted = true;
				IsStopCheck();
			}
		}else{
			yield return null;
		}
	}

	/// <summary>
	/// Only the first call has effect: the mass drops to 0.02, the stick stops, and 5 and 6 also
	/// make it kinematic.
	/// </summary>
	void EndStick(int type){
		if(!isStoped){
			endType = type;
			if(isSpecialLog){
				Debug.Log(gameObject.name + " EndStick type : " + type);
			}

			SpecialNameLog("endstick type : " + endType);

			rigidbody.mass = 0.02f;
			isStoped = true;
			if(type == 5 || type == 6){
				rigidbody.isKinematic = true;
			}
			if(stickType == StickType.gone){
				DestroyStick (gameObject);
			}else if(stickType == StickType.airWalk){
				DestroyStick (gameObject);
			}else if(!isDestroyCalled){
				// If no DominoDetect child exists, the resulting exception is caught and nothing
				// else happens.
				try{
					Destroy(GetComponentInChildren<DominoDetect>().gameObject);
				}catch(Exception){
				}
			}
			if(stickType == StickType.complete){
				// Ending a complete stick tells MakeMapGm to run its check with true.
				gm.GetComponent<MakeMapGm>().CheckProc(true);
			}
		}
	}

	void SendResult(bool isSuccess, string key){
		gm.GetComponent<MakeMapGm>().SendResult(isSuccess, key);
	}
	
	/// <summary>
	/// Returns true for every Ground-tagged contact, so callers stop there; false means the contact
	/// was not ground.
	/// </summary>
	bool IsGroundCheck(Collision other){
		if(other.gameObject.CompareTag("Ground")){ //땅이랑 충돌했을경우
			if(lastGround != null && lastGroundNm == other.gameObject.name){ //내가 이동시킨 땅이면 무시
				return true;
			}
			int[] groundInfo = MakeMapGm.getPointInfoFromName(other.transform.name);
			
			int[] oldPoint = new int[]{myPoint[0], myPoint[1]};
			if(stickType != StickType.airWalk){
				if(isRight){ //위치가 x1, y1, x1+1, y1+2 일경우 아래 로직이 없으면
					//x1 + 1, y1 + 2의 땅을 밟았을때 잡히게 됨. 이런 현상을 방지.
					//단 360보다 90에서 컨트롤되는 스틱들은 이 방식 안됨. 이쪽을 체크한다..
					if(groundInfo[0] == lastGroundPoint[0]){
						if(groundInfo[1] - lastGroundPoint[1] > 1){
							//z == 0 에서 밟았는데 y차이가 2이면.. 그담땅이 없으면 색칠해주고
							//있으면 위치 옮겨줌...
							string nextGround = MakeMapGm.makePointToGoundName(new int[]{lastGroundPoint[0], lastGroundPoint[1] + 1});
							if(GameObject.Find(nextGround) == null){ 
								//wall이동이랑 스틱이동 딜레이가 발생되니 한박자 쉰다.
								limitY = stickType==StickType.up? limitY - 100:limitY + 100;
								SpecialNameLog("ground ignore lock 1");
								return true; 
							}
						}else if(groundInfo[1] - lastGroundPoint[1] < 0){
							SpecialNameLog("ground ignore lock 2");
							return true;
						}
					}
				}else{ //현 스틱이 오른쪽을 밟고 있을때 나의 위치가 현재 땅보다 뒤에 있다면 무시
					if(groundInfo[0] == lastGroundPoint[0]){
						if(lastGroundPoint[1] - groundInfo[1] > 1){
							string nextGround = MakeMapGm.makePointToGoundName(new int[]{lastGroundPoint[0], lastGroundPoint[1] - 1});
							if(GameObject.Find(nextGround) == null){ //현재밟은 땅의 1t1내리면 땅이 없으면 한박자tnthr
								limitY = stickType==StickType.up? limitY - 100:limitY + 100;
								SpecialNameLog("ground ignore lock 3");
								return true; 
							}
						}else if(lastGroundPoint[1] - groundInfo[1] < 0){
							SpecialNameLog("ground ignore lock 4");
							return true;
						}
					}
				}
			}
			// Ground whose first coordinate is one greater turns on isAirPass.
			if(groundInfo[0] - lastGroundPoint[0] == 1){
				isAirPass = true;
			}
			SpecialNameLog("ground logic 10" );
			if(stickType == StickType.up){
				float targetZ = transform.localRotation.eulerAngles.z;
				float devi = 10f;
				// Up sticks adopt a ground only when within 10 degrees of 90 or of 0/360.
				if(90 - devi <= targetZ && targetZ <= 90 + devi){
					SetLastGroundInfo(other.gameObject);
				}else if((360 - devi <= targetZ && targetZ <= 360) || (0 <= targetZ && targetZ <= 0 + devi) ){
					SetLastGroundInfo(other.gameObject);
				}
			}else{
				SetLastGroundInfo(other.gameObject);
			}
			SpecialNameLog("ground logic 11, " + oldPoint[0] + ", " + lastGroundPoint[0] + " : " + lastGroundNm + ", is air : " + isAir);


			if(isStarted ){

				// oldPoint holds the point from before SetLastGroundInfo, so this compares the old row
				// with the new one.
				if((oldPoint[0] > lastGroundPoint[0]) || (stickType == StickType.up && oldPoint[0] < lastGroundPoint[0])){
					// Landing on a lower first coordinate (or a higher one for up sticks) restores
					// constraints, clears isAir, and restarts the stick three frames later, unless
					// it is infinite or gone.
					rigidbody.constraints = myConstrains;
					if(stickType != StickType.up && !isAir){
						Vector3 pos = transform.localPosition;
						transform.localRotation = Quaternion.identity;
						// Non-up sticks are also stood upright at the new ground's x.
						pos.x = lastGround.transform.localPosition.x;
						transform.localPosition = pos;
						Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
					}
					isAir = false;
					SpecialNameLog("ground logic 11");
					if(stickType == StickType.gone){ //갔다 사라지는스틱
						// A gone stick disappears instead of restarting.
						DestroyStick (gameObject);
					}else  if(stickType != StickType.infinite){
						SpecialNameLog("ground logic 12");
						StartCoroutine( StartFromGround(isRight) );
					}
				}
			}
			return true; //땅은 무시
		}
		return false;
	}

	void SpecialLog(string log){
		if(isSpecialLog){
			Debug.Log( "@" + gameObject.name + " : " + log);
		}
	}
	
	void SpecialNameLog(string log){
		// Logs when isSpecialLog is set or the object's name equals SpecialLogName.
		if(isSpecialLog  ||  gameObject.name == SpecialLogName ){
			Debug.Log( "$" + gameObject.name + " : " + log);
		}
	}
	
	/// <summary>
	/// True when the other object is tagged IgnoreStick.
	/// </summary>
	bool IsIgnoreStick(Collision coll){
		if(coll.gameObject.CompareTag("IgnoreStick")){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Names of stopped sticks stay listed, so touching them again is not acted on; an infinite
	/// stick leaving an up stick gets its mass back at 0.2.
	/// </summary>
	void OnCollisionExit(Collision other) {
		if(conflictList.Contains(other.gameObject.name)){
			StickControl sc = other.gameObject.GetComponent<StickControl>();
			if(sc != null && sc.isStoped){
				return;
			}
			if(this.stickType == StickType.infinite && sc != null && sc.stickType == StickType.up ){
				this.rigidbody.mass = 0.2f;
			}
			conflictList.Remove(other.gameObject.name);
		}
	}
	
	/// <summary>
	/// Returns whether the caller should react; otherStick keeps the last stick ever touched, so a
	/// non-stick contact after one still passes this null check.
	/// </summary>
	bool AddConflict(Collision other){ //false 일경우 리턴..
		if(otherStick == null){
			return false;
		}
		if(other.gameObject.CompareTag("IgnoreStick")){
			return true;
		}
		// An airborne stick touching a stopped stick gets its constraints restored and a push of
		// 25 in its direction, without being recorded.
		if(isAir && otherStick.isStoped && stickType != StickType.up){
			rigidbody.constraints = myConstrains;
			rigidbody.AddForceAtPosition(isRight? Vector3.right * 25 : Vector3.left * 25, transform.position);
			return true;
		}
		
		if(conflictList.Contains(other.transform.name)){
			return false;
		}
		// An infinite stick touching an up stick becomes lighter until it leaves it.
		if(this.stickType == StickType.infinite && otherStick.stickType == StickType.up ){
			this.rigidbody.mass = 0.04f;
		}
		conflictList.Add(other.transform.name);
		return true;
	}
	
	bool FixStickCheck(Collision other){
		// An unstarted FixFstick-tagged stick makes this stick bounce: the contact list is
		// cleared, isDelayRevert is set, and the caller flips direction.
		if(otherStick.gameObject.CompareTag("FixStick") && !otherStick.isStarted){
			Debug.Log("fixStick :" + gameObject.name + ", " + stickType + ", " + otherStick.gameObject.name);
			conflictList.Clear(); ////꼭지점 혹시모를 왔다갔다 방지
			isDelayRevert = true;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Plays one frame later, after the domino bus was stopped in the same step.
	/// </summary>
	IEnumerator DelaySound(string soundName){
		yield return null;
		MasterAudio.PlaySound(soundName);
	}
		
	void OnCollisionEnter(Collision other) {
		// Stopped sticks and Player contacts are ignored; otherwise a StickControl on the other
		// object becomes otherStick.
		if(isStoped  || other.gameObject.CompareTag("Player") ){
			return;
		}
		StickControl sc = other.gameObject.GetComponent<StickControl>();
		if(sc != null){
			otherStick = sc;
		}
		// A started stick bounces off a fix stick or ends with type 1; an unstarted one starts
		// from the hitting stick.
		if(stickType == StickType.normal || stickType == StickType.gone){ //일.반로직
			if(IsGroundCheck(other)){ return; }
			if(AddConflict(other)){
				if(isStarted){
					if(IsIgnoreStick(other)){ return; }
					if(FixStickCheck(other)){
						isRight = !isRight;
						rigidbody.AddForceAtPosition(isRight? Vector3.right * 25 : Vector3.left * 25, transform.position);
					}else{ //끝!
						EndStick (1);
					}
				}else{
					MasterAudio.PlaySound("dominonormal");
					StartFromStick(other);
				}
			}
		}else if(stickType == StickType.infinite){ //무한 로직
			if(IsGroundCheck(other)){ return; }
			if(AddConflict(other)){
				if(isStarted){
					if(IsIgnoreStick(other)){ return; } //공압 ignore
					if(otherStick == null){ return; }
					if(FixStickCheck(other)){ //꼬챙이면 무시
						MasterAudio.StopBus("domino");
						StartCoroutine( DelaySound("dominoinfinite") );
						isRight = !isRight;
					}else if(otherStick.stickType != StickType.up){
						MasterAudio.StopBus("domino");
						EndStick (2);
					}
				}else{
					MasterAudio.StopBus("domino");
					StartCoroutine( DelaySound("dominoinfinite") );
					StartFromStick(other);
				}
			}
		}else if(stickType == StickType.airWalk){ //공중로직
			if(IsGroundCheck(other)){ return; }
			if(AddConflict(other)){
				if(isStarted){
					if(FixStickCheck(other)){ //꼬챙이면 무시
						isRight = !isRight;
					}else{
						EndStick(3);
					}
				}else{
					StartFromStick(other);
					MasterAudio.PlaySound("dominoair");
				}
			}
		}else if(stickType == StickType.up){ //캡틴로직
			if(IsGroundCheck(other)){ return; }
			if(AddConflict(other)){
				if(isStarted){
					if(otherStick.stickType == StickType.up){
						StartBoom(otherStick.gameObject, 20);
						return;
					}
					upStickUsed = true;
					if(FixStickCheck(other)){ //꼬챙이면 무시
						isRight = !isRight;
						rigidbody.AddForceAtPosition(isRight? Vector3.right * 25 : Vector3.left * 25, transform.position);
					}
				}else{
					MasterAudio.PlaySound("dominonormal"); //상향스틱은 기본통통소리
					StartFromStick(other);
				}
			}
		}else if(stickType == StickType.complete){ //마지막스틱 로직
			if(IsGroundCheck(other)){ return; }
			if(AddConflict(other)){
				if(isStarted){
					// A started complete stick touched by a stopped stick reports FAIL9.
					if(otherStick.isStoped){
						SendResult(false, "FAIL9");
					}
				}else{
					StartFromStick(other);
					MasterAudio.PlaySound("dominofinish");	
					MasterAudio.PlaySound("dominofinish2");	
				}
			}
		}else if(stickType == StickType.delay){ //딜레이 로직
			if(IsGroundCheck(other)){ return; }
			if(AddConflict(other)){
				if(isStarted){
					if(FixStickCheck(other)){ //꼬챙이면 무시
						isRight = !isRight;
						rigidbody.AddForceAtPosition(isRight? Vector3.right * 25 : Vector3.left * 25, transform.position);
					}else{
						// Delay sticks end with type 10, which the right-angle lock in FixedUpdate
						// treats like a normal end.
						EndStick (10);
					}
				}else{
					StartCoroutine(DelayStartFromStick(other));
					MasterAudio.PlaySound("dominodelay");
				}
			}
		}else if(stickType == StickType.twin){ //쌍둥이스틱로직
			if(IsGroundCheck(other)){ return; }
			if(AddConflict(other)){
				if(isStarted){
					EndStick (4);
				}else if (otherStick != null){
					if(isSpecialLog){
						Debug.Log ("twin logic : " + otherStick.stickType + ", " + otherStick.isAir);
					}

					// The split halves carry this stick's name plus a suffix, so their contacts
					// are skipped.
					if(otherStick.gameObject.name.Contains(gameObject.name)){
						return;
					}
										
					// Example: at y = 100, another stick at 140 splits this one into two; at 120
					// both explode.
					if(otherStick.y > y + 30){ //Rock
						StartCoroutine(StartTwin(1, true, other.gameObject));
					}else{
						if(isSpecialLog){
							Debug.Log ("cur y value : " + y + ", otehr y value : " + otherStick.y + " other name : " + other.gameObject.name);
						}
						StartBoom(other.gameObject, 2);
					}
				}
			}
		}else if(stickType == StickType.remover){ //체인지로직
			if(IsGroundCheck(other)){ return; }
			if(AddConflict(other)){
				// Any counted contact starts the remover, whether or not it has already started.
				StartFromStick(other);
				MasterAudio.PlaySound("dominoremover");
			}
		}else if(stickType == StickType.emptyFill){
			if(IsGroundCheck(other)){ return; }
			if(AddConflict(other)){
				if(isStarted){
					if(FixStickCheck(other)){ //꼬챙이면 무시
						isRight = !isRight;
						rigidbody.AddForceAtPosition(isRight? Vector3.right * 25 : Vector3.left * 25, transform.position);
					}
				}else{
					StartFromStick(other);
					MasterAudio.PlaySound("dominoemptyfill");
				}
			}
		}else if(stickType == StickType.wall){
			if(IsGroundCheck(other)){ return; }
			if(AddConflict(other)){
				// A wall is never started; a non-up stick more than 30 higher makes it explode.
				if(otherStick.stickType != StickType.up && otherStick.y > y + 30){ //상향스틱만 아니면됨.
					StartBoom(other.gameObject, 10);
					return;
				}
				MasterAudio.PlaySound("dominowall");
			}
		}
	}
	
	/// <summary>
	/// Entry for an outside caller: type 0, and go is destroyed with a plain Destroy.
	/// </summary>
	public void StartTwin(GameObject go){
		StartCoroutine(StartTwin(0, false, go));
	}

	/// <summary>
	/// Two normal sticks appear, the touching object is removed, and 0.1 seconds later _01 starts
	/// left and _02 right before this stick removes itself.
	/// </summary>
	IEnumerator StartTwin(int type, bool isStick, GameObject go){
		Debug.Log("StartTwin : " + transform.name + " - " + type);
		GameObject stick1 = AddNormal(gameObject, "_01");
		GameObject stick2 = AddNormal(gameObject, "_02");
		if(isStick){
			Debug.Log("StartTwin other destory 1 : " + go.name);
			DestroyStick(go);
		}else{
			Debug.Log("StartTwin other destory 2 : " + go.name);
			Destroy(go);
		}
		yield return new WaitForSeconds(0.1f);
		stick1.GetComponent<StickControl>().StartFromPlayer(false);
		stick2.GetComponent<StickControl>().StartFromPlayer(true);
		MasterAudio.PlaySound("dominotwin");
		DestroyStick (gameObject);
	}

	/// <summary>
	/// _01 is placed 15 left and any other suffix 15 right, with zero drag, and registered in
	/// MakeMapGm.stickList.
	/// </summary>
	GameObject AddNormal(GameObject pre, string appendNm){
		GameObject newNormalStick = (GameObject)GameObject.Instantiate( Resources.Load<GameObject>("Prefab/NormalStick") );
		newNormalStick.rigidbody.drag = 0;
		newNormalStick.rigidbody.angularDrag = 0;
		newNormalStick.transform.name = pre.name + appendNm;
		newNormalStick.transform.parent = stickContainer.transform;
		Vector3 pos = pre.transform.localPosition;
		pos.x = appendNm.Equals("_01")?pos.x - 15:pos.x + 15;
		
		newNormalStick.transform.localPosition = pos;
		newNormalStick.transform.localScale =  new Vector3(12, 55, 30);
		
		newNormalStick.transform.localRotation = Quaternion.identity;
		newNormalStick.rigidbody.mass = 0.2f;
		MakeMapGm.stickList.Add(newNormalStick.GetComponent<StickControl>());
		return newNormalStick;
	}

	/// <summary>
	/// The new ground is named and positioned from its grid point, with z fixed at 0.
	/// </summary>
	GameObject AddGround(int[] point){
		Rigidbody newGround = (Rigidbody) Instantiate(Resources.Load<Rigidbody>("Prefab/ground"));
		newGround.transform.name = MakeMapGm.makePointToGoundName(point);
		newGround.transform.parent = groundContainer.transform;
		float[] gpos = MakeMapGm.GetTransformPositionFromPoint( new int[]{point[0], point[1]} );
		newGround.transform.localPosition = new Vector3(gpos[0], gpos[1], 0);
		newGround.transform.localScale = new Vector3(63, 10, 150);
		newGround.transform.localRotation = Quaternion.identity;
		return newGround.gameObject;
	}
}
