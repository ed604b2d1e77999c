/*
 * Runs a world-select screen: Start wires four buttons and sets the Prev/Next arrows from the
 * scroll bar's value, then keeps them in step through the bar's onChange. The arrows scroll the
 * view by a fixed step, while the World and Back buttons each wait briefly and then activate their
 * own transition object.
 */
using UnityEngine;
using System.Collections;

public class WorldGm : MonoBehaviour {
	public GameObject EmTransitionCloseWorld;	// When Next Scene Go
	public GameObject EmTransitionCloseBack;	// When Previous Scene Go
	public GameObject World1Button;
	public GameObject BackButton;
	public GameObject PrevButton;
	public GameObject NextButton;
	public GameObject ScrollBar;
	public GameObject ScrollView;
	public UIWidget ScrollUIWidget;
	private UIScrollView scroll;
	private int pageMaxCount;
	private float pageOneValue;
	private float pageCurrentValue;
	private float pagePerSize;
	// Use this for initialization
	void Start () {
		UIEventListener.Get (World1Button).onClick = this.WorldClick;
		UIEventListener.Get (BackButton).onClick = this.BackClick;
		UIEventListener.Get (PrevButton).onClick = this.PrevClick;
		UIEventListener.Get (NextButton).onClick = this.NextClick;
		
		UIButton[] btnArr = ScrollView.GetComponentsInChildren<UIButton>();
		// Page count is the number of UIButtons under the scroll view; with 5 buttons,
		// pageOneValue is 1/4 = 0.25 and pagePerSize is a fifth of the widget width.
		pageMaxCount = btnArr.Length;
		pageOneValue = 1f / (pageMaxCount - 1);
		pagePerSize = ScrollUIWidget.localSize.x/pageMaxCount;
		Debug.Log("pagePerSize:" + pagePerSize);
		UIScrollBar bar = ScrollBar.GetComponent<UIScrollBar>();
		pageCurrentValue = bar.value;
		PageCheck(bar.value);
		scroll = ScrollView.GetComponent<UIScrollView>();
		
		EventDelegate.Add(bar.onChange, delegate()
		                  {
			PageCheck(bar.value);
						  
		});
	}

	// Determinism Validity
	void ScrollDetect(float value) {
		Debug.Log("ScrollDetect:" + value);
	}

	// Show Active
	void PageCheck(float barValue) {
		// Any value below 0.1 counts as the first page, but only an exact 1 hides Next, so a bar
		// resting at 0.99 shows both arrows.
		if(barValue < 0.1f) {
			PrevButton.SetActive(false);
			NextButton.SetActive(true);
		} else if(barValue == 1f) {
			PrevButton.SetActive(true);
			NextButton.SetActive(false);
		} else {
			PrevButton.SetActive(true);
			NextButton.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void PrevClick(GameObject obj) {
		// Prev and Next move the view by the same step in opposite directions.
		scroll.Scroll(-12);
	}
	
	void NextClick(GameObject obj) {
		scroll.Scroll(12);
	}

	void WorldClick(GameObject obj)
	{
		StartCoroutine(WorlddTransition(obj));
	}
	
	public IEnumerator WorlddTransition(GameObject obj)
	{
		// The 0.3 second wait comes before activation; if no transition object is assigned,
		// nothing happens.
		yield return new WaitForSeconds(0.3f);
		// It is a common transition, use it with Close World
		if (EmTransitionCloseWorld)
		{
			EmTransitionCloseWorld.gameObject.SetActive(true);
		}
	}

	void BackClick(GameObject obj)
	{
		StartCoroutine(BackTransition(obj));
	}
	
	public IEnumerator BackTransition(GameObject obj)
	{
		yield return new WaitForSeconds(0.3f);
		// It is a common transition, use it with Close World
		if (EmTransitionCloseBack)
		{
			EmTransitionCloseBack.gameObject.SetActive(true);
		}
	}
}
