/*
 * Bridges Unity to the Android activity, which Awake fetches from UnityPlayer, and calls Java
 * methods on it for purchases, progress display, a "Y" flag check and the app version. Purchase
 * stores the store object that PurchaseSuccess later hides, and PurchaseSuccess writes to the key
 * label that changed looks up, so both must already be set. SendRequest downloads JSON, compares
 * the server version with the activity's, and reports the result through the callback.
 */
using UnityEngine;
using System;
using System.Collections;

using SimpleJSON;

public class NativePluginMgr : MonoBehaviour {

    AndroidJavaObject curActivity;
    AndroidJavaClass firstPluginJc;
	private UILabel keyLabel;

    public AlertMgr alert;

    private bool ignoreAdClass = false;

    public static string[] MarketPrice;

    void Awake(){
        // Keeps this object across scene loads, so the activity reference and stored state carry
        // from scene to scene.
        DontDestroyOnLoad(gameObject);

        if ( ignoreAdClass == false){
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            curActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    public void sceneChanged(){
        StartCoroutine(changed());
        alert = GameObject.Find("GUI Root/PopupContainer/AlertContainer").GetComponent<AlertMgr>();
        alert.gameObject.SetActive(false);
    }

    IEnumerator changed(){
        // The label lookup runs one second after sceneChanged; scenes other than the two named
        // leave keyLabel as it was.
        yield return new WaitForSeconds(1.0f);

        if ( Application.loadedLevelName == "StageSelectScene2" ){
			keyLabel = GameObject.Find("GUI Root/BMUI/key/keyLabel").GetComponent<UILabel>();
        }else if ( Application.loadedLevelName == "game2" ){
			keyLabel = GameObject.Find("GUI Root/ButtonContainer/key/keyLabel").GetComponent<UILabel>();
        }
    }

    // Use this for initialization
    void Start () {
        alert = GameObject.Find("GUI Root/PopupContainer/AlertContainer").GetComponent<AlertMgr>();
        alert.gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
    }
    
    public void SetPriceInfo(string priceInfo){
        Debug.Log("set price info:" + priceInfo);
        // Splits on '|', so "a|b|c" gives three entries and an empty string gives one empty entry.
        MarketPrice = priceInfo.Split( '|' );
    }

    GameObject store;
    public void Purchase(GameObject storeObj, string type){
        store = storeObj;
        curActivity.Call("Purchase", type );
    }

    public void ShowProgress(){
        if ( ignoreAdClass == false ){
            curActivity.Call("ShowProgress");
        }
    }

    public void HideProgress(){
        if ( ignoreAdClass == false ){
            curActivity.Call("HideProgress");
        }
    }

    protected void PurchaseSuccess(string type){
        store.SetActive(false);

        // An unknown type leaves addKey at 0, so the saved key count is rewritten unchanged and
        // PURCHASE_FAIL is shown; "key3" adds 60.
        int addKey = 0;
        if ( type == "key1" ){
            addKey = 10;
        }else if(type == "key2"){
            addKey = 35;
        }else if(type == "key3"){
            addKey = 60;
        }else if(type == "key4"){
            addKey = 130;
        }else if(type == "key5"){
            addKey = 750;
        }

        int curKey = DataUtil.GetKey();
        DataUtil.SetKey(curKey + addKey);
        keyLabel.text = (curKey + addKey).ToString();

        if( addKey == 0 ){
            alert.show("ALERTTITLE", "PURCHASE_FAIL", delegate(){ alert.hide(); }, null );
        }else{
            alert.show("ALERTTITLE", "PURCHASE_SUCCESS", delegate(){ alert.hide(); }, null );
        }
    }

    public bool WhaffCheck(){
        if ( ignoreAdClass == false ){
            // Only an exact "Y" counts as true.
            return curActivity.Call<string>("IsWhaff") == "Y";
        }else{
            return false;
        }
    }

    public delegate void VersionCheckCallback(bool isSuccess);

    public void VersionCheckSend(VersionCheckCallback callback){
        StartCoroutine(SendRequest(callback));
    }

    IEnumerator SendRequest(VersionCheckCallback callback){
        WWW request = new WWW(Constants.VersionCheckUrl);

        yield return request;

        bool versionFailCheck = false;

        // A null or empty error is treated as success.
        if (request.error == null || request.error == "") {
            JSONNode json = JSON.Parse(request.text);

            string serverVersion = "0";
            serverVersion = json["android_versoin"];

            if(ignoreAdClass == false) {
                string localVersion = curActivity.Call<string>("Version");

                // Compared as integers: server "12" against local "11" reports false and shows an
                // alert whose button calls MarketMove.
                if(int.Parse(serverVersion) > int.Parse(localVersion)) {
                    versionFailCheck = true;
                    callback(false);
                    alert.show("ALERTTITLE", "VERSION_CHECK",
                               delegate(){ curActivity.Call("MarketMove"); }, null );
                }
            }

            Debug.Log("server version : " + serverVersion );
        }else{
            Debug.Log("WWW error: " + request.error);
        }

        // In every other case, including WWW errors and ignoreAdClass being set, the callback
        // receives true.
        if ( versionFailCheck == false ){
            callback(true);
        }
    }
}
