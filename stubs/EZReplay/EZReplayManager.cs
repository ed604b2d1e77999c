// Stand-in for the EZ Replay Manager asset, written from _GameManager's calls. It records the
// transforms under its record roots every recordInterval seconds (only what changed), saves them as
// text in the Resources folder, loads a replay by its Resources name, and plays it back on plain stand-in
// objects under replayContainer at normal or double speed, leaving the live objects alone. Each change of
// state is sent as an __EZR_* message to the objects in sendCallbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class EZReplayManager : MonoBehaviour
{
    public static EZReplayManager get;
    public Action loadCallback;
    public GameObject[] recordRoots = new GameObject[0];
    public GameObject replayContainer;
    public List<GameObject> sendCallbacks = new List<GameObject>();
    public float recordInterval = 0.1f;

    enum State { Live, Recording, Playing, Paused }

    State state = State.Live;
    readonly List<string> paths = new List<string>();
    readonly List<List<string>> frames = new List<List<string>>();
    readonly Dictionary<string, string> last = new Dictionary<string, string>();
    readonly List<GameObject> proxies = new List<GameObject>();
    float clock;
    int frame;
    int speed = 1;

    void Awake() { get = this; }

    void Tell(string message)
    {
        foreach (GameObject go in sendCallbacks) if (go != null) go.SendMessage(message);
    }

    public void record()
    {
        if (state == State.Playing || state == State.Paused) stop();
        paths.Clear();
        frames.Clear();
        last.Clear();
        clock = 0;
        state = State.Recording;
        Tell("__EZR_record");
        RecordFrame();
    }

    static string Num(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

    void RecordFrame()
    {
        var changes = new List<string>();
        foreach (GameObject root in recordRoots)
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
            {
                string path = Path(t, root.transform);
                Vector3 p = t.localPosition, e = t.localEulerAngles, s = t.localScale;
                string values = string.Join(" ", Num(p.x), Num(p.y), Num(p.z), Num(e.x), Num(e.y), Num(e.z), Num(s.x), Num(s.y), Num(s.z));
                if (last.TryGetValue(path, out string before) && before == values) continue;
                last[path] = values;
                int id = paths.IndexOf(path);
                if (id < 0) { id = paths.Count; paths.Add(path); }
                changes.Add(id + " " + values);
            }
        frames.Add(changes);
    }

    static string Path(Transform t, Transform root)
    {
        string path = root.name;
        var names = new List<string>();
        for (Transform p = t; p != root; p = p.parent) names.Insert(0, p.name);
        return names.Count == 0 ? path : path + "/" + string.Join("/", names);
    }

    // Into the Resources folder, where loadFromFile finds it by name.
    public void saveToFile(string filename)
    {
        if (state == State.Recording) state = State.Live;
        var text = new StringBuilder("EZReplay " + Num(recordInterval) + "\n");
        for (int i = 0; i < paths.Count; i++) text.Append("o " + i + " " + paths[i] + "\n");
        foreach (var changes in frames)
        {
            text.Append("f\n");
            foreach (string change in changes) text.Append(change + "\n");
        }
        string dir = System.IO.Path.Combine(Application.dataPath, "Resources");
        Directory.CreateDirectory(dir);
        File.WriteAllText(System.IO.Path.Combine(dir, filename), text.ToString());
        Debug.Log("EZReplay: saved " + frames.Count + " frames to " + filename);
    }

    public void loadFromFile(string filename, GameObject progress)
    {
        StartCoroutine(Load(filename, progress));
    }

    IEnumerator Load(string filename, GameObject progress)
    {
        UILabel label = progress != null ? progress.GetComponent<UILabel>() : null;
        if (label != null) label.text = "0%";
        TextAsset asset = Resources.Load<TextAsset>(filename);
        yield return null;
        if (asset == null)
        {
            Debug.Log("EZReplay: no replay " + filename);
            yield break;
        }
        paths.Clear();
        frames.Clear();
        string[] lines = asset.text.Split('\n');
        recordInterval = float.Parse(lines[0].Split(' ')[1], CultureInfo.InvariantCulture);
        for (int i = 1; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.StartsWith("o ")) paths.Add(line.Substring(line.IndexOf(' ', 2) + 1));
            else if (line == "f") frames.Add(new List<string>());
            else if (line.Length > 0) frames[frames.Count - 1].Add(line);
        }
        yield return null;
        if (label != null) label.text = "100%";
        Tell("__EZR_replay_ready");
        if (loadCallback != null) loadCallback();
    }

    // speed 0 is normal, 1 double; a paused replay goes on, a stopped one starts from its beginning.
    public void play(int speedSlot, bool exitOnFinish)
    {
        speed = speedSlot == 1 ? 2 : 1;
        if (state == State.Playing) return;
        if (state != State.Paused)
        {
            if (state == State.Recording) state = State.Live;
            Tell("__EZR_replay_prepare");
            foreach (string path in paths)
            {
                int slash = path.LastIndexOf('/');
                GameObject go = new GameObject(path.Substring(slash + 1));
                go.transform.parent = slash < 0 ? replayContainer.transform : proxies[paths.IndexOf(path.Substring(0, slash))].transform;
                proxies.Add(go);
            }
            clock = 0;
            frame = 0;
        }
        state = State.Playing;
        Tell("__EZR_play");
    }

    public void pause()
    {
        if (state != State.Playing) return;
        state = State.Paused;
        Tell("__EZR_pause");
    }

    public void stop()
    {
        if (state == State.Live) return;
        bool wasReplay = state == State.Playing || state == State.Paused;
        state = State.Live;
        Tell("__EZR_stop");
        if (!wasReplay) return;
        Tell("__EZR_live_prepare");
        foreach (GameObject go in proxies) if (go != null) Destroy(go);
        proxies.Clear();
        Tell("__EZR_live_ready");
    }

    void Update()
    {
        if (state == State.Recording)
        {
            clock += Time.deltaTime;
            if (clock >= recordInterval * frames.Count) RecordFrame();
        }
        else if (state == State.Playing)
        {
            clock += Time.deltaTime * speed;
            while (frame < frames.Count && frame * recordInterval <= clock) Apply(frames[frame++]);
            if (frame >= frames.Count) stop();
        }
    }

    void Apply(List<string> changes)
    {
        foreach (string change in changes)
        {
            string[] v = change.Split(' ');
            Transform t = proxies[int.Parse(v[0])].transform;
            float F(int i) { return float.Parse(v[i], CultureInfo.InvariantCulture); }
            t.localPosition = new Vector3(F(1), F(2), F(3));
            t.localEulerAngles = new Vector3(F(4), F(5), F(6));
            t.localScale = new Vector3(F(7), F(8), F(9));
        }
    }
}
