/*
 * Stores and reads player progress and settings as static helpers. The data covers the selected
 * world and stage, a key value, the highest opened world, per-stage hint flags and stars, the last
 * ad time and world-open popup flags, all kept in ES2 files under the persistent data path, most
 * with ES2's default encryption password. Stage maps are serialized with BinaryFormatter into
 * base64 strings, written to Resources files and read back as resources. Sound options go to
 * PlayerPrefs instead. Each getter falls back to a default when its entry is missing or loading
 * throws.
 */
using UnityEngine;
using System.Collections.Generic;
using MapGm;

public class DataUtil : MonoBehaviour {

	public const int EnableUseWorld = 3;
    public const int WorldCnt   = 5;
    /// <summary>
    /// Upper bound of the stage numbers that GetStarInword and GetSavedGameDatas scan, which walk
    /// stages 1 to 40 inclusive.
    /// </summary>
    public const int StageCnt   = 40;

    /// <summary>
    /// Progress files live under this path, while SaveMap writes map files under resourcesPath
    /// instead.
    /// </summary>
    private static string rootPath     = Application.persistentDataPath;
    private static string resourcesPath     = Application.dataPath + "/Resources";

    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
	
	}

    /// <summary>
    /// Deletes the four ES2 files for selection, opened world, data and key. Per-stage hint files
    /// and the PlayerPrefs sound options are kept.
    /// </summary>
    public static void AllClear()
    {
        ES2.Delete(string.Format("{0}/select.es", rootPath));
        ES2.Delete(string.Format("{0}/w.es", rootPath));
        ES2.Delete(string.Format("{0}/data.es", rootPath));
        ES2.Delete(string.Format("{0}/key.es", rootPath));
    }

    /**********************************************************************************
     * SelectedStage
     */

    public static void SaveSelectedStage(int world, int stage) {
        // Both values share select.es and are told apart by the w and s tags, so GetSelectedStage
        // must build the same two tagged paths.
        string nfpath = string.Format("{0}/select.es?encrypt=true&password={1}&tag=w", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        ES2.Save(world, nfpath);
        nfpath = string.Format("{0}/select.es?encrypt=true&password={1}&tag=s", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        ES2.Save(stage, nfpath);
    }

    public static int[] GetSelectedStage()
    {
        string nfpath = string.Format("{0}/select.es?encrypt=true&password={1}&tag=w", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        string nfpath2 = string.Format("{0}/select.es?encrypt=true&password={1}&tag=s", rootPath, ES2GlobalSettings.defaultEncryptionPassword);

        try
        {
            // Only the world entry is checked for existence; if loading the stage entry throws,
            // the catch falls through to the default.
            if (ES2.Exists(nfpath))
            {
                int world = ES2.Load<int>(nfpath);
                int stage = ES2.Load<int>(nfpath2);

                return new int[2]{world, stage};
            }
        }
        catch (System.Exception e) {}

        // Defaults to {0, 0} when nothing was saved or loading failed.
        return new int[2];
    }

    /**********************************************************************************
    * 키 설정(귀짜라기)
    */

    public static int GetKey()
    {
        string nfpath = string.Format("{0}/key.es?encrypt=true&password={1}", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        Debug.Log("data path : " + rootPath);
        try
        {
            if (ES2.Exists(nfpath))
            {
                return ES2.Load<int>(nfpath);
            }
        }
        catch (System.Exception e) { }

        // 30 is returned when no key file exists or loading fails.
        return 30;
    }

    public static void SetKey(int key)
    {
        string nfpath = string.Format("{0}/key.es?encrypt=true&password={1}", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        ES2.Save(key, nfpath);
    }

    /**********************************************************************************
    * 오픈 월드 보관
    */

    public static void SaveOpenWorld(int world)
    {
        string nfpath = string.Format("{0}/w.es?encrypt=true&password={1}", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        ES2.Save(world, nfpath);
    }

    public static int GetOpenedWorld() {
        
        string nfpath = string.Format("{0}/w.es?encrypt=true&password={1}", rootPath, ES2GlobalSettings.defaultEncryptionPassword);

        try
        {
            if (ES2.Exists(nfpath))
            {
                return ES2.Load<int>(nfpath);
            }
        }
        catch (System.Exception e) {}

        // World 1 counts as opened before anything has been saved.
        return 1;
    }
    /**********************************************************************************
     * Hint
     */

    public static void SaveHint(string world, string stage, bool isHint) {

        // One file per stage, named from the two strings, so world "2" and stage "7" give
        // 2_7.bytes under the persistent path, with the flag under tag isHint.
        string nfpath = string.Format("{0}/{1}_{2}.bytes?tag=isHint", rootPath, world, stage);
        ES2.Save(isHint, nfpath);
    }

    public static bool GetHint(string world, string stage)
    {
        string nfpath = string.Format("{0}/{1}_{2}.bytes?tag=isHint", rootPath, world, stage);

        try
        {
            //isHint(힌트 사용 여부)
            if (ES2.Exists(nfpath))
            {
                return ES2.Load<bool>(nfpath);
            }
        }
        catch (System.Exception e) {}

        // False when no flag was saved or loading failed.
        return false;
    }

    /**********************************************************************************
     * Map
     */

    public static void SaveMap(string world, string stage, List<MapInfo> mapInfo, int time, int move, int moveMin)
    {
        // Four tagged entries go into one Resources file per stage, and the map list is stored as
        // the base64 string from ObjectToString.
        string mPath    = string.Format("{0}/{1}_{2}.bytes?tag=mapInfo", resourcesPath, world, stage);
        string tPath    = string.Format("{0}/{1}_{2}.bytes?tag=time", resourcesPath, world, stage);
        string mvPath   = string.Format("{0}/{1}_{2}.bytes?tag=move", resourcesPath, world, stage);
        string mmvPath  = string.Format("{0}/{1}_{2}.bytes?tag=moveMin", resourcesPath, world, stage);

        ES2.Save(ObjectToString(mapInfo), mPath);
        ES2.Save(time, tPath);
        ES2.Save(move, mvPath);
        ES2.Save(moveMin, mmvPath);
    }

    /// <summary>
    /// Result layout is [0] the deserialized map list, [1] time, [2] move and [3] moveMin; null
    /// when mapInfo or time cannot be loaded.
    /// </summary>
    public static object[] GetMapInfo(string world, string stage)
    {
        // With savelocation=resources, ES2 loads by resource name. The path is just
        // "world_stage.bytes", and resourcesPath is not part of it.
        string mPath    = string.Format("{1}_{2}.bytes?tag=mapInfo&savelocation=resources", resourcesPath, world, stage);
        string tPath    = string.Format("{1}_{2}.bytes?tag=time&savelocation=resources", resourcesPath, world, stage);
        string mvPath   = string.Format("{1}_{2}.bytes?tag=move&savelocation=resources", resourcesPath, world, stage);
        string mmvPath  = string.Format("{1}_{2}.bytes?tag=moveMin&savelocation=resources", resourcesPath, world, stage);

        object[] dataArr = null;

        try {
            ES2.Exists(mPath);
            string mInfo = ES2.Load<string>(mPath);

            dataArr     = new object[4];
            dataArr[0]  = StringToObject(mInfo);
            dataArr[1]  = ES2.Load<int>(tPath);

            // move and moveMin default to 0, and their own try blocks keep a failure on those tags
            // from discarding the map and time already loaded.
            dataArr[2]  = 0;
            dataArr[3]  = 0;

            try {
                dataArr[2]  = ES2.Load<int>(mvPath);
            }
            catch(System.Exception e) {}

            try {
                dataArr[3]  = ES2.Load<int>(mmvPath);
            }
            catch(System.Exception e) {}

            return dataArr;
        }
        catch(System.Exception e) {}
        return null;
    }

    /// <summary>
    /// BinaryFormatter bytes are base64-encoded so the object can be saved as a string;
    /// StringToObject reverses both steps.
    /// </summary>
    private static string ObjectToString(System.Object obj)
    {
        using (var ms = new System.IO.MemoryStream()) {
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(ms, obj);
            return System.Convert.ToBase64String(ms.ToArray());
        }
    }

    private static System.Object StringToObject(string base64String) {
        byte[] bytes = System.Convert.FromBase64String(base64String);
        using (System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes, 0, bytes.Length))
        {
                ms.Write(bytes, 0, bytes.Length);
                // Rewinds so Deserialize reads from the first byte.
                ms.Position = 0;
                return new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(ms);
        }
    }

    /**********************************************************************************
     * Data Info
     */
    public static void SetAdViewTime(long currentMillisecond)
    {
        // Shares data.es with the star and popup entries, under its own tag adtime.
        string nfpath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=adtime", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        ES2.Save(currentMillisecond, nfpath);
    }

    public static long GetAdViewTime() {
        string nfpath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=adtime", rootPath, ES2GlobalSettings.defaultEncryptionPassword);

        try
        {
            if (ES2.Exists(nfpath))
            {
                return ES2.Load<long>(nfpath);
            }
        }
        catch (System.Exception e) { }

        // 0 when no ad time was saved or loading failed.
        return 0L;
    }

    public static bool IsOpenWorldPopShowed(int world)
    {
        // The tag pads the world to five digits, so world 3 gives openpop00003;
        // SetOpenWorldPopShowed builds the same tag.
        string nfpath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=openpop{2:00000}", rootPath, ES2GlobalSettings.defaultEncryptionPassword, world);

        try
        {
            if (ES2.Exists(nfpath))
            {
                return ES2.Load<bool>(nfpath);
            }
        }
        catch (System.Exception e) { }

        return false;
    }

    public static void SetOpenWorldPopShowed(int world)
    {
        string nfpath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=openpop{2:00000}", rootPath, ES2GlobalSettings.defaultEncryptionPassword, world);
        ES2.Save(true, nfpath);
    }

    public static void SaveGameData(int world, int stage, int star)
    {
        // The tag joins world and stage, each padded to five digits, so world 2 and stage 7 give
        // 0000200007; GetStar, GetStarInword and GetSavedGameDatas rebuild this tag. Only star is
        // saved, not isLock.
        SaveInfo saveInfo = new SaveInfo(world, stage, star, false);
        string nfpath = string.Format("{0}/data.es?encrypt=true&password={1}&tag={2:00000}{3:00000}", rootPath, ES2GlobalSettings.defaultEncryptionPassword, saveInfo.world, saveInfo.stage);
        ES2.Save(saveInfo.star, nfpath);
    }

    public static int GetStar(int world, int stage)
    {
        string nfpath = string.Format("{0}/data.es?encrypt=true&password={1}&tag={2:00000}{3:00000}", rootPath, ES2GlobalSettings.defaultEncryptionPassword, world, stage);

        try {
            if (ES2.Exists(nfpath)) {
                return ES2.Load<int>(nfpath);
            }
        }
        catch(System.Exception e) {}

        return 0;
    }

    public static int GetStarInword(int world)
    {
        int total = 0;

        // Sums the stars of stages 1 to StageCnt; missing or unreadable stages add nothing.
        for (int i = 1; i <= DataUtil.StageCnt; i++)
        {
            string nfpath = string.Format("{0}/data.es?encrypt=true&password={1}&tag={2:00000}{3:00000}", rootPath, ES2GlobalSettings.defaultEncryptionPassword, world, i);
            try {
                if (ES2.Exists(nfpath)) {
                    total += ES2.Load<int>(nfpath);
                }
            }
            catch(System.Exception e) {}

        }

        return total;
    }

    /// <summary>
    /// Returns StageCnt entries in stage order. A stage with saved stars is unlocked, while a
    /// missing or unreadable one gets 0 stars and isLock true.
    /// </summary>
    public static List<SaveInfo> GetSavedGameDatas(int world)
    {
        List<SaveInfo> saveInfo = new List<SaveInfo>();
        for (int i = 1; i <= DataUtil.StageCnt; i++)
        {
            string nfpath = string.Format("{0}/data.es?encrypt=true&password={1}&tag={2:00000}{3:00000}", rootPath, ES2GlobalSettings.defaultEncryptionPassword, world, i);

            try {
                if (ES2.Exists(nfpath)) {
                    int star = ES2.Load<int>(nfpath);
                    saveInfo.Add(new SaveInfo(world, i, star, false));
                }
                else
                {
                    saveInfo.Add(new SaveInfo(world, i, 0, true));
                }
            }
            catch(System.Exception e) {
                saveInfo.Add(new SaveInfo(world, i, 0, true));
            }
        }
        return saveInfo;
    }

    /**********************************************************************************
    * Option Sound Setting
    */

    //배경음 온오프
    public static void SetMusic(bool val)
    {
        // Stored as 1 or 0 under "music".
        PlayerPrefs.SetInt("music", (val ? 1 : 0));
    }

    //배경음 온오프
    public static bool GetMusic()
    {
        // An absent key reads as 1, so music starts enabled.
        return (PlayerPrefs.GetInt("music", 1) == 1);
    }

    //효과음 온오프
    public static void SetSound(bool val)
    {
        PlayerPrefs.SetInt("sound", (val ? 1 : 0));
    }

    //효과음 온오프
    public static bool GetSound()
    {
        // An absent key reads as 1, so sound effects start enabled.
        return (PlayerPrefs.GetInt("sound", 1) == 1);
    }

    /***
    * Sub Class
    */
    public class SaveInfo
    {
        public int world = 0;
        public int stage = 0;
        public int star = 0;

        public bool isLock = true;

        public SaveInfo(int world, int stage, int star, bool isLock)
        {
            this.world = world;
            this.stage = stage;
            this.star = star;
            this.isLock = isLock;
        }

        /// <summary>
        /// Joins the four fields with commas, so world 2, stage 7, 3 stars, unlocked gives "2, 7,
        /// 3, False".
        /// </summary>
        public string toString()
        {
            return string.Format("{0}, {1}, {2}, {3}", world, stage, star, isLock);
        }
    }
}
