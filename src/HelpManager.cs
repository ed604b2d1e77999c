/*
 * Builds a clickable help list of block types and passes the chosen one to the block detail panel.
 * Start adds one HelpItem prefab per spriteNames entry under the grid. It names each item after
 * its sprite, so ItemClick can read the choice back from the clicked object's name. A click hides
 * this panel, activates newBlockMgr and calls Show with that name.
 */
using UnityEngine;

public class HelpManager: MonoBehaviour {
	public UIScrollView scroll;
	public UIGrid grid;
    public NewBlockManager newBlockMgr;
	public static string[] spriteNames = { "domino_complete", "domino_infinite", "domino_wall", "domino_up", "domino_fill", "domino_twin", "domino_remover", "domino_delay", "domino_gone", "domino_airwalk" };
	private string clickNm;

	void Start(){
		grid.repositionNow = true;
		
		for( int i =0; i< spriteNames.Length; i ++){
			
			GameObject item = NGUITools.AddChild (grid.gameObject,Resources.Load<GameObject>("Prefab/World/HelpItem"));
			item.name = spriteNames [i];
			
			UIEventListener.Get(item).onClick = ItemClick;
			
			
			UISprite sprite 			= item.transform.FindChild ("domino").GetComponent<UISprite>();
			SL_NGUILabel name 		= item.transform.FindChild ("Label").GetComponent<SL_NGUILabel>();	
			
			sprite.spriteName 	= spriteNames [i];
			// For "domino_wall" the key becomes "d_wall_nm"; only the text between the first and
			// second underscore is used.
			name.localizedKey 	= string.Format("d_{0}_nm", spriteNames[i].Split('_')[1]);
			name.Notify();
		}
	
		scroll.ResetPosition();

	}

	public void Hide(){
			MasterAudio.PlaySound("button");

		this.gameObject.SetActive (false);
	}

	void Update(){}

	void ItemClick(GameObject go){
		MasterAudio.PlaySound("button");
		clickNm = go.name;
		Debug.Log("clickNm : " + clickNm);
		this.gameObject.SetActive (false);

        newBlockMgr.gameObject.SetActive(true);
        newBlockMgr.Show(clickNm);
	
	}
}
