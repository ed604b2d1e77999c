using UnityEngine;

/// <summary>
/// First scene: checks Whaff and the app version, then goes on to the title.
/// </summary>
public class _SPlash : MonoBehaviour {
	public static bool isWhaffInstalled = false;
	public NativePluginMgr nativeMgr;

	void Start () {
		isWhaffInstalled = nativeMgr.WhaffCheck();
		// An older app than the server's stays here with the update alert
		nativeMgr.VersionCheckSend(delegate(bool isSuccess) {
			if(isSuccess) {
				Application.LoadLevel("MainScene");
			}
		});
	}
}
