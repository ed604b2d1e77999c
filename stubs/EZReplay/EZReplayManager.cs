// Stand-in for the EZ Replay Manager asset, written from _GameManager's calls.
// Not working yet: the hint issue makes it record and play back.
using System;
using UnityEngine;

public class EZReplayManager : MonoBehaviour
{
    public static EZReplayManager get;
    public Action loadCallback;

    void Awake() { get = this; }

    public void record() { }
    public void saveToFile(string filename) { }
    public void loadFromFile(string filename, GameObject progress) { }
    public void play(int speed, bool fromStart) { }
    public void pause() { }
    public void stop() { }
}
