// Test helper: every test starts from a fresh save folder, a fresh Unity stand-in and the static
// fields a real app starts with, loads its scenes through the player's builders and drives them as a
// player would. The data folder is a copy of the build's Resources; the version check goes to the
// version server stand-in.
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static readonly string Root = Path.Combine(Path.GetTempPath(), "domino-tests-" + Environment.ProcessId);
    protected static readonly string SaveDir = Path.Combine(Root, "save");
    protected static readonly string DataDir = Path.Combine(Root, "data");
    static readonly string ServerUrl;
    readonly StringWriter log = new StringWriter();

    static GameTest()
    {
        Application.persistentDataPath = SaveDir;
        Application.dataPath = DataDir;
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(DataDir, Path.GetRelativePath(AppContext.BaseDirectory, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
        SceneBook.Register();
        ServerUrl = VersionServer.Start();
    }

    protected GameTest()
    {
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
        Directory.CreateDirectory(SaveDir);
        Engine.Reset();
        Global.ladderInfo.Clear();
        Global.landGround = null;
        Global.isDominoDetect = false;
        Global.isContorlBlock = false;
        MainGm.isMainStart = true;
        MainGm.isFirstAdShowed = false;
        WorldManager.isFirstAdShowed = false;
        UnityAdMgr.isShow = false;
        UnityEngine.Advertisements.Advertisement.Result = UnityEngine.Advertisements.ShowResult.Finished;
        MakeMapGm.stickList.Clear();
        NativePluginMgr.MarketPrice = null;
        _SPlash.isWhaffInstalled = false;
        UnityPlayerActivity.WhaffInstalled = "N";
        UnityPlayerActivity.AppVersion = "1";
        UnityPlayerActivity.Paid = false;
        VersionServer.Version = "1";
        Constants.VersionCheckUrl = ServerUrl;
        Console.SetOut(log);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
    }

    protected string Log { get { return log.ToString(); } }

    protected int Count(string text)
    {
        int n = 0;
        for (int i = Log.IndexOf(text, StringComparison.Ordinal); i >= 0; i = Log.IndexOf(text, i + 1, StringComparison.Ordinal)) n++;
        return n;
    }

    // The game from its first scene to the title.
    protected void Boot()
    {
        Engine.LoadScene(Program.FirstScene);
        for (int i = 0; i < 600 && Engine.LoadedLevel != "MainScene"; i++) Engine.Step();
        Assert.Equal("MainScene", Engine.LoadedLevel);
        Engine.Step();
    }

    // The kept objects of the first scene, then the named scene.
    protected void Open(string scene)
    {
        Boot();
        Engine.LoadScene(scene);
        Engine.Step();
    }

    protected static void Wait(float seconds) { Engine.Run(seconds); }

    protected static void Tap(string path) { Assert.True(Commands.Click(path), "no active object " + path); }

    protected static GameObject Obj(string path)
    {
        GameObject go = Commands.Find(path);
        Assert.True(go != null, "no object " + path);
        return go;
    }

    protected static T Get<T>(string path) where T : Component { return Obj(path).GetComponent<T>(); }

    protected static string Text(string path) { return Get<UILabel>(path).text; }

    protected static bool Active(string path) { return Obj(path).activeInHierarchy; }
}
