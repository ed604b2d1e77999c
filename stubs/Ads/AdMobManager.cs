// Plain stand-in for the AdMob banner behind AdMobManager: no ad is fetched; it only knows whether
// the banner is shown.
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    public bool bannerShown;

    public void Show() { bannerShown = true; Debug.Log("AdMob: banner shown"); }

    public void Hide() { bannerShown = false; Debug.Log("AdMob: banner hidden"); }
}
