// Plain stand-in for the AdMob banner behind AdMobManager: no ad is fetched; it logs the banner
// being shown and hidden.
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    public void Show() { Debug.Log("AdMob: banner shown"); }

    public void Hide() { Debug.Log("AdMob: banner hidden"); }
}
