using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MapGm;

/// <summary>
/// Builds the selected level and follows the chain to its result. Grid points are {row, col}: a row
/// is one jump (40) up, a column is one ground tile (63) to the right.
/// </summary>
public class MakeMapGm : MonoBehaviour {
	public const float ROW_HEIGHT = 40f;
	public const float COL_WIDTH = 63f;
	// A stick stands 37 above its ground's centre (as ManController puts one down)
	public const float STICK_Y = 37f;
	// A ladder's box runs from its floor to just above the floor three rows up, behind the walk lane
	public const float LADDER_Y = 75f;
	public const float LADDER_Z = -80f;
	public const float DOOR_Z = 75f;

	public static List<StickControl> stickList = new List<StickControl>();

	public InDoorControl inDoorControl;		// exit: the character leaves through it
	public InDoorControl outDoorControl;	// entrance: the character comes out of it
	public ManController charactor;

	private _GameManager gm;

	void Awake () {
		gm = GetComponent<_GameManager>();
		stickList.Clear();
		gm.manCtr = charactor;
		GetComponent<JoyStickController>().setCharactor(charactor);
		int[] stage = DataUtil.GetSelectedStage();
		object[] data = DataUtil.GetMapInfo(stage[0].ToString(), stage[1].ToString());
		if(data == null) {
			Debug.Log("no map : " + stage[0] + "_" + stage[1]);
			return;
		}
		// A move limit of 0 means no limit
		gm.gameTimeA = gm.gameTime = (int)data[1];
		gm.gameMoveA = gm.gameMove = (int)data[2];
		gm.gameMoveMin = (int)data[3];
		gm.moveLabel.text = gm.gameMoveA == 0 ? "∞" : gm.gameMove.ToString();

		foreach(MapInfo info in (List<MapInfo>)data[0]) {
			Build(info);
		}
	}

	void Start () {
		gm.SetTouchStickPosition();
	}

	void Build(MapInfo info) {
		int[] point = new int[]{info.row, info.col};
		float[] pos = GetTransformPositionFromPoint(point);
		string doorName = string.Format("door_{0}|{1}", info.row, info.col);
		switch(info.type) {
		case MapInfo.GROUND:
			AddObject(Resources.Load<Rigidbody>("Prefab/ground").gameObject, gm.groundContainer, makePointToGoundName(point), pos[0], pos[1], 0);
			break;
		case MapInfo.DOMINO:
			GameObject stick = AddObject(Resources.Load<GameObject>("Prefab/NormalStick"), gm.StickContainer, makePointToDominoName(point), pos[0], pos[1] + STICK_Y, 0);
			StickControl stickControl = stick.GetComponent<StickControl>();
			stickControl.stickType = info.stickType;
			DominoDetect detect = stick.GetComponentInChildren<DominoDetect>();
			detect.moveNo = info.moveNo;
			detect.pushNo = info.pushNo;
			// Walls never start, so they are kept out of the list the result is checked on
			if(info.stickType != StickControl.StickType.wall) {
				stickList.Add(stickControl);
			}
			break;
		case MapInfo.LADDER:
			AddObject(Resources.Load<GameObject>("Prefab/ladder"), gm.groundContainer, makePointToladderName(point), pos[0], pos[1] + LADDER_Y, LADDER_Z);
			break;
		case MapInfo.ENTRANCE:
			outDoorControl = AddObject(Resources.Load<GameObject>("Prefab/door"), gm.groundContainer, doorName, pos[0], pos[1] + 5, DOOR_Z).GetComponent<InDoorControl>();
			// Stands on the entrance tile, inside the door; StartAni runs it out to the walk lane
			charactor.transform.localPosition = new Vector3(pos[0], pos[1] + 5.01f, 60);
			break;
		case MapInfo.EXIT:
			inDoorControl = AddObject(Resources.Load<GameObject>("Prefab/door"), gm.groundContainer, doorName, pos[0], pos[1] + 5, DOOR_Z).GetComponent<InDoorControl>();
			break;
		case MapInfo.FIX_STICK:
			AddObject(Resources.Load<GameObject>("Prefab/FixStick"), gm.groundContainer, string.Format("fix_{0}|{1}", info.row, info.col), pos[0], pos[1] + STICK_Y, 0);
			break;
		}
	}

	GameObject AddObject(GameObject prefab, GameObject container, string name, float x, float y, float z) {
		GameObject go = (GameObject)Instantiate(prefab);
		go.name = name;
		go.transform.parent = container.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	// "domino_2|5" -> {2, 5}; a twin half ("domino_2|5_01"), ground and ladder names read the same way
	public static int[] getPointInfoFromName(string name) {
		string[] point = name.Split('_')[1].Split('|');
		return new int[]{int.Parse(point[0]), int.Parse(point[1])};
	}

	public static string makePointToDominoName(int[] point) {
		return string.Format("domino_{0}|{1}", point[0], point[1]);
	}

	public static string makePointToGoundName(int[] point) {
		return string.Format("ground_{0}|{1}", point[0], point[1]);
	}

	public static string makePointToladderName(int[] point) {
		return string.Format("ladder_{0}|{1}", point[0], point[1]);
	}

	// {x, y} of the point in the stick and ground containers
	public static float[] GetTransformPositionFromPoint(int[] point) {
		return new float[]{point[1] * COL_WIDTH, point[0] * ROW_HEIGHT};
	}

	// The player pushed the chain: from now on a chain that comes to rest before the complete
	// stick fails the level.
	public void StartSuccessFail() {
		StartCoroutine(ChainCheck());
	}

	IEnumerator ChainCheck() {
		while(!IsEnded()) {
			yield return new WaitForSeconds(0.5f);
			bool isRunning = false;
			bool isStanding = false;
			foreach(StickControl stick in stickList) {
				if(stick == null) {
					continue;
				}
				if(stick.isStarted ? !stick.isStoped : stick.isStartWait) {
					isRunning = true;
				} else if(!stick.isStarted) {
					isStanding = true;
				}
			}
			if(!isRunning && isStanding) {
				SendResult(false, "FAIL3");
			}
		}
	}

	// The complete stick has ended: the level is won when every stick in the list has started.
	public void CheckProc(bool isComplete) {
		foreach(StickControl stick in stickList) {
			if(stick != null && !stick.isStarted) {
				SendResult(false, "FAIL3");
				return;
			}
		}
		SendResult(isComplete, null);
	}

	// The level has ended: a result sent here or any Misson, the clock running out (isResult), or a
	// death (Die shows the fail popup without Misson).
	bool IsEnded() {
		return gm.isResult || gm.failPopContainer.activeSelf;
	}

	// Only the first result counts; a failure's key is the reason the fail popup shows.
	public void SendResult(bool isSuccess, string key) {
		if(IsEnded()) {
			return;
		}
		if(!isSuccess) {
			SL_NGUILabel reason = gm.reasonLabel.GetComponent<SL_NGUILabel>();
			reason.localizedKey = key;
			reason.Notify();
		}
		gm.Misson(isSuccess);
	}
}
