// Test helper: every test starts from a fresh save folder, a fresh Unity stand-in and the static
// fields a real app starts with. The data folder is a copy of the build's Resources.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    static readonly string Root = Path.Combine(Path.GetTempPath(), "domino-tests-" + Environment.ProcessId);
    protected static readonly string SaveDir = Path.Combine(Root, "save");
    protected static readonly string DataDir = Path.Combine(Root, "data");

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
    }

    protected GameTest()
    {
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
        Directory.CreateDirectory(SaveDir);
        Engine.Reset();
    }

    public virtual void Dispose() { Engine.Reset(); }
}
