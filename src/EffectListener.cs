/*
 * Hides each active UIButton under "GUI Root" when a transition starts and shows the same buttons
 * again when it completes.
 */
using UnityEngine;

public class EffectListener : MonoBehaviour {
    UIButton[] btns;

    void OnTransitionStart()
    {
        // Cached for OnTransitionComplete; without includeInactive only active buttons are found,
        // so buttons hidden beforehand stay hidden.
        btns = GameObject.Find("GUI Root").GetComponentsInChildren<UIButton>();
        Debug.Log("OnTransitionStart");
        for (var i = 0; i < btns.Length; i++)
        {
            btns[i].gameObject.SetActive(false);
        }
    }

    void OnTransitionComplete()
    {
        Debug.Log("OnTransitionComplete");

        for (var i = 0; i < btns.Length; i++)
        { 
            btns[i].gameObject.SetActive(true);
        }
    }
}
