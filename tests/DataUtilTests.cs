/*
 * Writes progress, settings and levels through DataUtil, then reads them back against a fresh save
 * folder. It checks the defaults of a new player, that stored values survive, what AllClear resets
 * and what it keeps, and how missing ES2 tags fall back to defaults.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MapGm;
using Xunit;

public class DataUtilTests : GameTest
{
    [Fact]
    public void NewPlayerStartsWithDefaults()
    {
        // A new player has 30 keys, and each world lists 40 stages, all locked.
        Assert.Equal(30, DataUtil.GetKey());
        Assert.Equal(0, DataUtil.GetStar(1, 1));
        Assert.Equal(0, DataUtil.GetStarInword(1));
        List<DataUtil.SaveInfo> stages = DataUtil.GetSavedGameDatas(1);
        Assert.Equal(40, stages.Count);
        Assert.All(stages, s => Assert.True(s.isLock));
        Assert.Equal(1, DataUtil.GetOpenedWorld());
        Assert.Equal(new[] { 0, 0 }, DataUtil.GetSelectedStage());
        Assert.False(DataUtil.GetHint("1", "1"));
        Assert.Equal(0L, DataUtil.GetAdViewTime());
        Assert.False(DataUtil.IsOpenWorldPopShowed(1));
        Assert.True(DataUtil.GetMusic());
        Assert.True(DataUtil.GetSound());
    }

    [Fact]
    public void SavedProgressReadsBack()
    {
        DataUtil.SetKey(12);
        DataUtil.SaveGameData(1, 1, 2);
        // Saving 3 stars after 2 keeps 3. Adding stage 2's 1 star gives the world total 3 + 1 = 4.
        DataUtil.SaveGameData(1, 1, 3);
        DataUtil.SaveGameData(1, 2, 1);
        DataUtil.SaveGameData(2, 1, 3);
        DataUtil.SaveOpenWorld(2);
        DataUtil.SaveSelectedStage(2, 5);
        DataUtil.SaveHint("1", "2", true);
        DataUtil.SetAdViewTime(1234567L);
        DataUtil.SetOpenWorldPopShowed(1);
        DataUtil.SetMusic(false);
        DataUtil.SetSound(false);

        Assert.Equal(12, DataUtil.GetKey());
        Assert.Equal(3, DataUtil.GetStar(1, 1));
        Assert.Equal(4, DataUtil.GetStarInword(1));
        List<DataUtil.SaveInfo> stages = DataUtil.GetSavedGameDatas(1);
        // Only stages 1 and 2 show as unlocked; stage 3 stays locked with 0 stars.
        Assert.Equal(new[] { false, false, true }, stages.Take(3).Select(s => s.isLock));
        Assert.Equal(new[] { 3, 1, 0 }, stages.Take(3).Select(s => s.star));
        Assert.Equal(2, DataUtil.GetOpenedWorld());
        Assert.Equal(new[] { 2, 5 }, DataUtil.GetSelectedStage());
        Assert.True(DataUtil.GetHint("1", "2"));
        Assert.False(DataUtil.GetHint("1", "3"));
        Assert.Equal(1234567L, DataUtil.GetAdViewTime());
        Assert.True(DataUtil.IsOpenWorldPopShowed(1));
        Assert.False(DataUtil.IsOpenWorldPopShowed(2));
        Assert.False(DataUtil.GetMusic());
        Assert.False(DataUtil.GetSound());
    }

    [Fact]
    public void AllClearKeepsHintsAndSwitches()
    {
        DataUtil.SetKey(5);
        DataUtil.SaveGameData(1, 1, 3);
        DataUtil.SaveOpenWorld(3);
        DataUtil.SaveSelectedStage(1, 4);
        DataUtil.SetAdViewTime(99L);
        DataUtil.SaveHint("1", "4", true);
        DataUtil.SetMusic(false);

        // Keys, stars, opened world, selection and ad time go back to their defaults. Hints and
        // the music switch stay as set.
        DataUtil.AllClear();

        Assert.Equal(30, DataUtil.GetKey());
        Assert.Equal(0, DataUtil.GetStar(1, 1));
        Assert.Equal(1, DataUtil.GetOpenedWorld());
        Assert.Equal(new[] { 0, 0 }, DataUtil.GetSelectedStage());
        Assert.Equal(0L, DataUtil.GetAdViewTime());
        Assert.True(DataUtil.GetHint("1", "4"));
        Assert.False(DataUtil.GetMusic());
    }

    [Fact]
    public void SelectedStageWithoutItsStageTagIsNone()
    {
        DataUtil.SaveSelectedStage(3, 7);
        // The ?tag= suffix deletes just that tag. Without the "s" tag, the selection reads as 0, 0
        // even though its other tag is still stored.
        ES2.Delete(SaveDir + "/select.es?tag=s");
        Assert.Equal(new[] { 0, 0 }, DataUtil.GetSelectedStage());
    }

    [Fact]
    public void SavedLevelReadsBack()
    {
        var map = new List<MapInfo>
        {
            new MapInfo(MapInfo.GROUND, 0, 1),
            new MapInfo(MapInfo.DOMINO, 0, 1) { stickType = StickControl.StickType.complete, pushNo = true },
        };
        // The level is kept as its piece list plus three numbers, which come back as level[1],
        // level[2] and level[3].
        DataUtil.SaveMap("8", "3", map, 60, 4, 2);

        object[] level = DataUtil.GetMapInfo("8", "3");

        var read = (List<MapInfo>)level[0];
        Assert.Equal(2, read.Count);
        Assert.Equal(StickControl.StickType.complete, read[1].stickType);
        Assert.True(read[1].pushNo);
        Assert.Equal(new object[] { 60, 4, 2 }, level.Skip(1));
        // A stage never saved gives null.
        Assert.Null(DataUtil.GetMapInfo("8", "4"));
    }

    [Fact]
    public void LevelWithoutMoveTagsHasNoMoveLimit()
    {
        DataUtil.SaveMap("8", "5", new List<MapInfo>(), 30, 1, 1);
        // World 8, stage 5 is kept as Resources/8_5.bytes. Deleting its move and moveMin tags
        // makes both read back as 0.
        string file = Path.Combine(DataDir, "Resources", "8_5.bytes");
        ES2.Delete(file + "?tag=move");
        ES2.Delete(file + "?tag=moveMin");

        object[] level = DataUtil.GetMapInfo("8", "5");

        Assert.Equal(new object[] { 30, 0, 0 }, level.Skip(1));
    }
}
