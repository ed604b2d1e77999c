// Plain stand-in for the Master Audio asset: no sound is played. Each scene's MasterAudio object
// lists its buses; sounds played are logged, and bus volumes are kept.
using System.Collections.Generic;
using UnityEngine;

public class GroupBus
{
    public string busName;
    public float volume = 1;
}

public class MasterAudio : MonoBehaviour
{
    static MasterAudio instance;
    public List<GroupBus> groupBuses = new List<GroupBus>();

    void Awake() { instance = this; }

    public static GroupBus GrabBusByName(string busName)
    {
        if (instance == null) return null;
        return instance.groupBuses.Find(b => b.busName == busName);
    }

    public static void PlaySound(string sound) { Debug.Log("sound: " + sound); }

    public static void StopBus(string busName) { }

    public static void PauseBus(string busName) { }

    public static void SetBusVolumeByName(string busName, float volume)
    {
        GroupBus bus = GrabBusByName(busName);
        if (bus != null) bus.volume = volume;
    }
}
