/*
 * Manages the settings panel: restores saved sound and music states to MasterAudio bus volumes at
 * start, and routes clicks from five buttons to one handler by object name. Toggling flips the
 * persisted flag, then sets each listed bus to full or zero volume and swaps the button sprite.
 * The settings button slides the button container in or out with a tween, and the key button opens
 * the store only when no popup is showing.
 */
using UnityEngine;

public class SettingManager : MonoBehaviour {
	
	public GameObject btnContainer;
	public GameObject helpBtn;
	
	public GameObject musicBtn;
	public GameObject soundBtn;
	public GameObject settingBtn;
	
	public GameObject storeBtn;
	
	public HelpManager helpContainer;
	public StoreGm storeContainer;
	
	private TweenPosition settingTw;
	
	private bool isHide = true;
	
	/// <summary>
	/// Bus names muted or unmuted together by the sound toggle; musicBusList does the same for
	/// music.
	/// </summary>
	private string[] soundBusList = new string[]{"effect", "domino", "move"};
	
	private string[] musicBusList = new string[]{"dance", "alarm", "music"};
	
	void Start () {
		settingTw = btnContainer.GetComponent<TweenPosition>();

		// Passing true applies the stored setting without flipping it.
		SoundToggle(true);

		MusicToggle(true);

		UIEventListener.Get(settingBtn).onClick = BtnEvent;
		UIEventListener.Get(helpBtn).onClick = BtnEvent;
		UIEventListener.Get(musicBtn).onClick = BtnEvent;
		UIEventListener.Get(soundBtn).onClick = BtnEvent;
		UIEventListener.Get(storeBtn).onClick = BtnEvent;

		Debug.Log("DataUtil.GetMusic():" + DataUtil.GetMusic());
		musicBtn.GetComponent<UIButton>().normalSprite = DataUtil.GetMusic() ? "music_on" : "music_off";
		soundBtn.GetComponent<UIButton>().normalSprite = DataUtil.GetSound() ? "sound_on" : "sound_off";
	}
	
	
	private void SoundToggle(bool isInit){
		if(!isInit){
			DataUtil.SetSound(!DataUtil.GetSound());
		}
		
		if(DataUtil.GetSound()){
			foreach(string busName in soundBusList){
				// Buses that don't exist are skipped instead of having their volume set.
				if(MasterAudio.GrabBusByName(busName) != null){
					MasterAudio.SetBusVolumeByName(busName, 1f);
				}
			}
		}else{
			foreach(string busName in soundBusList){
				if(MasterAudio.GrabBusByName(busName) != null){
					MasterAudio.SetBusVolumeByName(busName, 0f);
				}
			}
		}
	}
	

	private void MusicToggle(bool isInit){

		if(!isInit){
			DataUtil.SetMusic(!DataUtil.GetMusic());
		}
		
		if(DataUtil.GetMusic()){
			foreach(string busName in musicBusList){
				if(MasterAudio.GrabBusByName(busName) != null){
					MasterAudio.SetBusVolumeByName(busName, 1f);
				}
			}
		}else{
			foreach(string busName in musicBusList){
				if(MasterAudio.GrabBusByName(busName) != null){
					MasterAudio.SetBusVolumeByName(busName, 0f);
				}
			}
		}
	}

	private void BtnEvent(GameObject obj){
		MasterAudio.PlaySound("button");
		if(obj.name == "help"){
			if(helpContainer != null){
				if(!helpContainer.gameObject.activeSelf){
					helpContainer.gameObject.SetActive(true);
				}else{
					helpContainer.gameObject.SetActive(false);
				}
			}
					
		}else if(obj.name == "SettingButton"){
			
			Debug.Log(isHide);
			// isHide starts true, so the first click slides the container from y 420 down to -160;
			// the next slides it back.
			if(isHide){
				isHide = false;
				settingTw.ResetToBeginning();
				settingTw.from = new Vector3(362,420,0);
				settingTw.to = new Vector3(362,-160,0);
				settingTw.method = UITweener.Method.EaseIn;
				settingTw.Play();
				Debug.Log("1");
				
			}else{
				isHide = true;
				
				settingTw.ResetToBeginning();
				settingTw.to = new Vector3(362,420,0);
				settingTw.from = new Vector3(362,-160,0);
				settingTw.method = UITweener.Method.EaseOut;
				settingTw.Play();
				Debug.Log("2");
			}
		}else if(obj.name == "music"){
			MusicToggle(false);

			
			
			musicBtn.GetComponent<UIButton>().normalSprite = DataUtil.GetMusic() ? "music_on" : "music_off";
			
		}else if(obj.name == "sound"){
			SoundToggle(false);
			
			soundBtn.GetComponent<UIButton>().normalSprite = DataUtil.GetSound() ? "sound_on" : "sound_off";
		}else if(obj.name == "key"){
			GameObject root = GameObject.Find("GUI Root/PopupContainer");
			
			// GetComponentsInChildren includes the root's own Transform and skips inactive
			// children, so a length of 1 means no popup is active.
			int PopUpChildCount = root.GetComponentsInChildren<Transform>().Length;
			
			if(PopUpChildCount == 1)
			{
				storeContainer.gameObject.SetActive(true);
			}
			
		}
	}
		
	void Update () {
	}
	
	
}
