// Stand-in for the bought screen-transition component on the transition objects: nothing is drawn;
// on being enabled it sends OnTransitionStart to its GameObject and, when its short effect ends,
// OnTransitionComplete.
using System.Collections;
using UnityEngine;

public class ScreenTransition : MonoBehaviour
{
    public float duration = 0.5f;

    void OnEnable() { StartCoroutine(Run()); }

    IEnumerator Run()
    {
        gameObject.SendMessage("OnTransitionStart");
        yield return new WaitForSeconds(duration);
        gameObject.SendMessage("OnTransitionComplete");
    }
}
