/*
 * Watches for the player entering or leaving a trigger under a StickControl. Before that stick has
 * started, entry and exit set Global.isDominoDetect, and entry is passed to the game manager with
 * the stick's object. After it has started, entry by a player whose mode is -6 starts that
 * player's fallDie coroutine with "FAIL10".
 */
using UnityEngine;

public class DominoDetect : MonoBehaviour {

    private _GameManager gameManager;
    public bool moveNo;
    public bool pushNo;
	// Use this for initialization
	void Start () {
        // The manager is found once by the object name "_GM", and OnTriggerEnter depends on it.
        gameManager = GameObject.Find("_GM").GetComponent<_GameManager>();
    }
	
	// Update is called once per frame
	void Update () {
        
	}

    void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.CompareTag("Player"))
        {
            StickControl mStickControl = this.gameObject.GetComponentInParent<StickControl>();
            if (!mStickControl.isStarted)
            {
                Global.isDominoDetect = true;

                gameManager.DominoOnTriggerEnter(coll, mStickControl.gameObject);
            }
            else
            {
                ManController manController = coll.GetComponent<ManController>();
                // Mathf.Approximately avoids an exact float comparison of mode.
                if (Mathf.Approximately(manController.mode, -6f))
                {
                    StartCoroutine(manController.fallDie("FAIL10"));
                }
            }
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.transform.CompareTag("Player"))
        {
            StickControl mStickControl = this.gameObject.GetComponentInParent<StickControl>();
            if (!mStickControl.isStarted)
            {
                // Exit is ignored once the stick has started, so the flag keeps its last value.
                Global.isDominoDetect = false;
            }
        }
    }
}
