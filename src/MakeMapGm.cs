using UnityEngine;
using System.Collections.Generic;
using MapGm;

/// <summary>
/// Builds the selected level and follows the chain to its result. Grid points are {row, col}: a row
/// is one jump (40) up, a column is one ground tile (63) to the right.
/// </summary>
public class MakeMapGm : MonoBehaviour {
	public const float ROW_HEIGHT = 40f;
	public const float COL_WIDTH = 63f;

	public static List<StickControl> stickList = new List<StickControl>();

	public InDoorControl inDoorControl;
	public InDoorControl outDoorControl;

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

	public void StartSuccessFail() {
	}

	public void CheckProc(bool isComplete) {
	}

	public void SendResult(bool isSuccess, string key) {
	}
}
