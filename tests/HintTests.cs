/*
 * Covers the paid hint and its replay. The first use spends 10 keys, records the hint as bought
 * and plays a replay that the player's stick cannot move. Play, pause and stop control the replay
 * character, and stopping hands control back. Other tests cover too few keys opening the store,
 * recording a run to a replay file that the hint then plays, and the control-layout switch.
 */
using System.IO;
using Player;
using UnityEngine;
using Xunit;

public class HintTests : LevelTest
{
    const string Replay = "GUI Root/ReplayUI/ReplayButtons/";

    /// <summary>
    /// The first touch stick of the touch controller, which the player holds and releases.
    /// </summary>
    static TouchStick Stick0 { get { return Get<TouchController>("TouchController").GetStick(0); } }

    /// <summary>
    /// Position of the replay's own character, which exists only while a replay runs.
    /// </summary>
    static Vector3 Proxy { get { return Obj("ReplayObjects/Character").transform.localPosition; } }

    [Fact]
    public void HintPaysOnceAndPlaysTheReplay()
    {
        Play(1, 2);
        Tap("GUI Root/ButtonContainer/Hint");
        // The hint button can no longer be clicked once the replay has started.
        Assert.False(Commands.Click("GUI Root/ButtonContainer/Hint"));
        Assert.Equal(1, Count("replay 111"));
        // 30 starting keys minus the cost of 10 leaves 20.
        Assert.Equal(20, DataUtil.GetKey());
        Assert.Equal("-10", Text("GUI Root/KeyUseEffect/Label"));
        Assert.True(DataUtil.GetHint("1", "2"));
        Assert.False(Active("GUI Root/ButtonContainer"));
        Assert.True(Gm.isTimeStop);
        Wait(0.1f);
        Assert.True(Active(Replay + "Play"));
        Stick0.Hold(90);
        Wait(1);
        // During the replay the held stick reports no tilt, yet the replay character still moves
        // on its own.
        Assert.Equal(0, Stick0.GetTilt());
        Stick0.Release();
        Assert.True(Proxy.x > 30);

        Tap(Replay + "Play");
        Assert.Equal("play", Get<UISprite>(Replay + "Play").spriteName);
        float x = Proxy.x;
        Wait(0.5f);
        // Half a second of playback moves the replay character 50 to 70 units.
        Assert.InRange(Proxy.x - x, 50, 70);
        Tap(Replay + "Pause");
        x = Proxy.x;
        Wait(0.5f);
        Assert.Equal(x, Proxy.x);
        Tap(Replay + "Play");
        Wait(0.5f);
        Assert.True(Proxy.x > x);

        Tap(Replay + "Stop");
        Assert.True(Active("GUI Root/ButtonContainer"));
        Assert.False(Active("GUI Root/ReplayUI"));
        Assert.False(Gm.isTimeStop);
        Assert.Null(Commands.Find("ReplayObjects/Character"));
        Stick0.Hold(90);
        Wait(0.5f);
        Assert.True(ManAt.x > 10);
        Stick0.Release();

        Tap("GUI Root/ButtonContainer/Hint");
        Wait(20);
        // The hint is already bought, so a second replay costs nothing, and after 20 s the buttons
        // are back.
        Assert.Equal(20, DataUtil.GetKey());
        Assert.True(Active("GUI Root/ButtonContainer"));
    }

    [Fact]
    public void WithoutEnoughKeysTheHintOffersTheStore()
    {
        // 9 keys is below the cost of 10, so the hint offers the store and spends nothing.
        DataUtil.SetKey(9);
        Play(1, 2);
        Tap("GUI Root/ButtonContainer/Hint");
        Assert.Equal("You don't have enough keys for this hint. Open the key store?", Text("GUI Root/PopupContainer/AlertContainer/Message"));
        Tap("GUI Root/PopupContainer/AlertContainer/OkButton");
        Assert.True(Active("GUI Root/PopupContainer/Store Container"));
        Assert.Equal(9, DataUtil.GetKey());
    }

    [Fact]
    public void RecAndSaveWriteTheReplayTheHintLoads()
    {
        Level("8", 4, 0, Domino(0, 3, StickControl.StickType.complete));
        Play(9, 8);
        Obj("GUI Root/RecordContainer").SetActive(true);
        Tap("GUI Root/RecordContainer/Rec");
        WalkTo(150);
        Tap("GUI Root/RecordContainer/Save");
        // Saving writes the recording as replay9_8.txt under the data folder's Resources.
        Assert.True(File.Exists(Path.Combine(DataDir, "Resources", "replay9_8.txt")));

        // Marking the hint as bought lets it play without spending keys.
        DataUtil.SaveHint("9", "8", true);
        WalkTo(20);
        Tap("GUI Root/ButtonContainer/Hint");
        Wait(2);
        // The replay character follows the recorded walk toward x 150.
        Assert.InRange(Proxy.x, 80, 150);
        Wait(2);
        Assert.False(Active("GUI Root/ReplayUI"));
    }

    [Fact]
    public void ControlSwitchMovesTheStickBetweenLayouts()
    {
        Play(1, 2);
        Rect start = Stick0.GetBaseDisplayRect(true);
        Tap("GUI Root/ButtonContainer/CtrChange");
        // Each tap switches the stick between layout boxes 6 and 9, and switching back restores
        // its original rectangle.
        Assert.Equal(9, Stick0.layoutBoxId);
        Tap("GUI Root/ButtonContainer/CtrChange");
        Assert.Equal(6, Stick0.layoutBoxId);
        Assert.Equal(start, Stick0.GetBaseDisplayRect(true));
    }
}
