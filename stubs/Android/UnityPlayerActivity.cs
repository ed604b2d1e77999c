// Stand-in for the game's Android activity (the Java side reached through AndroidJavaObject): billing,
// progress spinner, app version, Whaff check and market link. Nothing is bought here: billing answers
// unpaid unless a test's own call sets Paid, and then it does what the Java side does and sends
// PurchaseSuccess("key" + pack) to the NativePlugin object.
using UnityEngine;

public class UnityPlayerActivity
{
    public static readonly UnityPlayerActivity Current = new UnityPlayerActivity();

    // Settings: the player's options or a test.
    public static string WhaffInstalled = "N";
    public static string AppVersion = "1";
    public static bool Paid;

    public string IsWhaff() { return WhaffInstalled; }

    public string Version() { return AppVersion; }

    public void ShowProgress() { Debug.Log("activity: progress shown"); }

    public void HideProgress() { Debug.Log("activity: progress hidden"); }

    public void MarketMove() { Debug.Log("activity: market link opened"); }

    public void Purchase(string pack)
    {
        if (!Paid)
        {
            Debug.Log("activity: purchase of pack " + pack + " not paid");
            return;
        }
        ToPlugin("PurchaseSuccess", "key" + pack);
    }

    // UnitySendMessage to the game's NativePlugin object.
    static void ToPlugin(string method, string value)
    {
        GameObject plugin = GameObject.Find("NativePlugin");
        if (plugin != null) plugin.SendMessage(method, value);
    }
}
