/*
 * Static state shared between scripts; DominoDetect sets isDominoDetect while the player is inside
 * an unstarted stick's trigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class Global : MonoBehaviour {

	public static List<GameObject> ladderInfo = new List<GameObject>();
    public static GameObject landGround;
    public static bool isDominoDetect = false;
    public static bool isContorlBlock = false;
}
