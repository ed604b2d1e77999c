// Plain stand-in for the Chartboost ad SDK: no ad is fetched or shown; an interstitial request
// counts as displayed at once and raises didDisplayInterstitial.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() { return name; }
    }

    public class Chartboost
    {
        public static event Action<CBLocation> didDisplayInterstitial;

        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost: interstitial displayed at " + location);
            didDisplayInterstitial?.Invoke(location);
        }
    }
}
