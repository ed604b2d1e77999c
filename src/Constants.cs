using UnityEngine;

/// <summary>
/// Game-wide values read by the scripts.
/// </summary>
public class Constants {
	// Minutes between two free-key ads (UnityAdMgr)
	public static int AdTerm = 15;

	// Worlds that can be played (0-based world index on the record, 1-based world in a level)
	public static int LimitWorld = DataUtil.EnableUseWorld;

	// Stars counted from world 1 up to a world that open the world after it
	public static int[] WorldOpenStarCount = {80, 160, 240, 320, 400};

	// Selected record item and earned star
	public static Color RecordTextColor = new Color(1f, 0.82f, 0.1f);
	// Star not earned
	public static Color RecordTextColor2 = Color.gray;

	// Answers {"android_versoin": "<version>"}. A setting: the player's option or a test's server.
	public static string VersionCheckUrl = "http://localhost:8080/version";
}
