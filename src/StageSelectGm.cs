/*
 * Fills a grid with 24 stage entries, clickable levels up to one past the stored cleared stage and
 * lock placeholders after, and on a level or back click starts a transition object after 0.3 s.
 */
using UnityEngine;
using System.Collections;

public class StageSelectGm : MonoBehaviour {

	public GameObject EmTransitionCloseGamePlay;
	public GameObject EmTransitionCloseBack;
	public GameObject BackButton;
	
	public GameObject StageGrid;

	void Start () {
		// Stage i gets a clickable level when ClearStage + 1 >= i; with 27 stored, all 24 stages
		// pass.
		PlayerPrefs.SetInt("ClearStage", 27);
		UIEventListener.Get(BackButton).onClick = BackClick;
		
		StageGrid.GetComponent<UIGrid>().repositionNow = true;
		
		for(int i = 1; i <= 24; i++)
		{
			if(PlayerPrefs.GetInt("ClearStage") + 1 >= i)
			{
				GameObject Level = NGUITools.AddChild(StageGrid, Resources.Load<GameObject>("Prefab/Stage/LevelContainer")).transform.FindChild("Level").gameObject;
				UIEventListener.Get(Level).onClick = StageSelectClick;
				UILabel LabelStr = Level.transform.GetComponentInChildren<UILabel>();
				LabelStr.text = i.ToString();
			}
			else
			{
				GameObject LockStagePrefab = Resources.Load<GameObject>("Prefab/Stage/Lock");
				NGUITools.AddChild(StageGrid, LockStagePrefab);
			}
		}
	}
	
	void Update () {
	}
	
	void StageSelectClick(GameObject obj)
	{
		UILabel LabelStr = obj.transform.GetComponentInChildren<UILabel>();
		// The clicked level's label text, its stage number, is saved as "FileName" before the
		// transition starts.
		PlayerPrefs.SetString("FileName", LabelStr.text);
		StartCoroutine(StageSelectTransition(obj));
	}

	public IEnumerator StageSelectTransition(GameObject obj) {
		yield return new WaitForSeconds(0.3f);

		if(EmTransitionCloseGamePlay){
			EmTransitionCloseGamePlay.gameObject.SetActive(true);
		}
	}
	
	void BackClick(GameObject obj)
	{
		StartCoroutine(BackTransition(obj));
	}
	
	public IEnumerator BackTransition(GameObject obj)
	{
		yield return new WaitForSeconds(0.3f);
		if(EmTransitionCloseBack)
		{
			EmTransitionCloseBack.gameObject.SetActive(true);
		}
	}
}
