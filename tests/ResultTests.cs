/*
 * Tests for results and failures. Each one plays a level to a win, a timeout or a missing map,
 * then checks the popup, the stars, the saved star count, the keys and where the result buttons
 * lead. WinShortLevel from LevelTest builds the short win, and StarsUpToWorldTwo seeds saved stars
 * so that the world-opening paths are reached. The key counts asserted start from 30 keys.
 */
using Player;
using UnityEngine;
using Xunit;

public class ResultTests : LevelTest
{
    /// <summary>
    /// A star counts as earned when the animation on its popup sprite is enabled.
    /// </summary>
    static bool Earned(string star) { return Get<Animation>(Result + "/" + star).enabled; }

    [Fact]
    public void WinningStageTwoDancesEscapesAndScores()
    {
        Play(1, 2);
        WalkTo(315);
        Button();
        Wait(1);
        WalkTo(189);
        Button();
        Wait(1);
        Push(110);
        // Contacts are passed along the chain by hand, each stick to the next, and the last stick
        // is settled so that the chain ends in a win.
        Contact(Stick(0, 2), Stick(0, 3));
        Contact(Stick(0, 3), Stick(0, 4));
        Settle(Stick(0, 4));
        Wait(1);
        Assert.True(Get<MakeMapGm>("_GM").inDoorControl.isOpen);
        Wait(0.6f);
        Assert.True(Obj("Character").animation.IsPlaying("bboy"));
        Assert.Equal("skip_btn", Get<UISprite>("GUI Root/GameButton").spriteName);
        // Tapping the button while it shows the skip sprite cuts the dance short and starts the
        // escape: the alarm, the camera shake, the exit label and the clock running again.
        Button();
        Assert.False(Obj("Character").animation.IsPlaying("bboy"));
        Assert.Contains("sound: alarm", Log);
        Assert.True(Get<CameraShake>("Camera3d").isShake);
        // Two camera positions taken 0.05 s apart differ only while the shake runs.
        Vector3 shaken = Obj("Camera3d").transform.localPosition;
        Wait(0.05f);
        Assert.NotEqual(shaken, Obj("Camera3d").transform.localPosition);
        Assert.True(Active("GUI Root/ExitLabel"));
        Assert.False(Gm.isTimeStop);

        WalkTo(378);
        Commands.Key(KeyCode.UpArrow, 0.1f);
        Wait(5);
        Assert.True(Active(Result));
        Assert.True(Earned("star2") && Earned("star3"));
        // The first win stores 3 stars and adds 3 keys to the starting 30, making 33.
        Assert.Equal(3, DataUtil.GetStar(1, 2));
        Assert.Equal(33, DataUtil.GetKey());
        Assert.Equal("33", Text("GUI Root/ButtonContainer/key/keyLabel"));
        Assert.StartsWith("B-Boy World's Stage 2", Text(Result + "/ResultTime"));
        Assert.EndsWith("Move : 1 / 2", Text(Result + "/ResultTime"));
        Assert.Contains("AdMob: banner shown", Log);
    }

    [Fact]
    public void SlowAndLongReplayKeepsTheBestStars()
    {
        // A 3-star record is saved first. Setting game time to 10 and moves to 2 before leaving
        // makes the replay earn neither star2 nor star3, yet the saved 3 stars stay and only 1 key
        // is added, 30 to 31.
        DataUtil.SaveGameData(1, 3, 3);
        WinShortLevel("1", "3", () => { Gm.gameTime = 10; Gm.gameMoveCurrent = 2; });
        Assert.True(Active(Result));
        Assert.False(Earned("star2") || Earned("star3"));
        Assert.Equal("star100_off", Get<UISprite>(Result + "/star2").spriteName);
        Assert.Equal(3, DataUtil.GetStar(1, 3));
        Assert.Equal(31, DataUtil.GetKey());
        Assert.False(Active(Result + "/key2"));
    }

    // World 2's threshold counts world 1's stars too.
    static void StarsUpToWorldTwo()
    {
        DataUtil.SaveOpenWorld(2);
        // Every stage of world 1 and world 2's stages 20 to 40 are saved with 3 stars.
        for (int s = 1; s <= 40; s++) DataUtil.SaveGameData(1, s, 3);
        for (int s = 20; s <= 40; s++) DataUtil.SaveGameData(2, s, 3);
    }

    [Fact]
    public void ClearingWithEnoughStarsOpensTheNextWorld()
    {
        StarsUpToWorldTwo();
        WinShortLevel("2", "3");
        // Winning stage 2-3 on top of the seeded stars opens world 3 and marks the popup for world
        // 2 as shown; OK then leads on to the result popup.
        Assert.Equal("Congratulations! A new world is open.", Text("GUI Root/PopupContainer/AlertContainer/Message"));
        Assert.Equal(3, DataUtil.GetOpenedWorld());
        Assert.True(DataUtil.IsOpenWorldPopShowed(2));
        Tap("GUI Root/PopupContainer/AlertContainer/OkButton");
        Assert.True(Active(Result));
    }

    [Fact]
    public void TimeRunningOutFailsAndTheChainChangesNothingAfter()
    {
        Play(1, 2);
        Push(110);
        // Setting the clock to half a second forces the timeout; the chain settled after the fail
        // popup must not change the timeout reason.
        Gm.gameTime = 0.5f;
        Wait(3);
        Assert.True(Active(Fail));
        Settle(Stick(0, 2));
        Wait(1);
        Assert.Equal("Time is up.", Reason);
        Assert.Contains("AdMob: banner shown", Log);
    }

    [Fact]
    public void StageWithoutALevelFileFailsAsAFall()
    {
        // Stage 7-1 has no saved map, so the game logs its name and fails with the fall reason.
        Play(7, 1);
        Assert.Contains("no map : 7_1", Log);
        Assert.True(Active(Fail));
        Assert.Equal("You fell too far.", Reason);
    }

    [Fact]
    public void RetryAndNextSpendAKeyAndMenuGoesBack()
    {
        WinShortLevel("1", "3");
        // Replay takes one key from the 33 held after the win, leaving 32, and reloads game2.
        Tap(Result + "/Replay");
        Assert.Equal("-1", Text("GUI Root/KeyUseEffect/Label"));
        Assert.Equal(29 + 3, DataUtil.GetKey());
        Wait(2);
        Assert.Equal("game2", Engine.LoadedLevel);
        Assert.False(Active(Result));

        // With no keys left, a forced fail and then Replay on the fail popup go back to the stage
        // select instead of reloading the level.
        DataUtil.SetKey(0);
        Gm.Misson(false);
        Wait(3);
        Tap(Fail + "/Replay");
        Wait(1);
        Assert.Equal("StageSelectScene2", Engine.LoadedLevel);
    }

    [Fact]
    public void NextGoesToTheFollowingStage()
    {
        WinShortLevel("1", "3");
        Tap(Result + "/Next");
        // Next selects stage 1-4 and also spends a key, 33 to 32.
        Assert.Equal(new[] { 1, 4 }, DataUtil.GetSelectedStage());
        Assert.Equal(32, DataUtil.GetKey());
        Tap(Result + "/Menu");
        Wait(1);
        Assert.Equal("StageSelectScene2", Engine.LoadedLevel);
    }

    [Fact]
    public void NextAfterTheLastStageNeedsTheWorldsStars()
    {
        // Stage 40 is the last of world 1; without enough stars in the world, Next shows the alert
        // and OK goes to the stage select.
        WinShortLevel("1", "40");
        Tap(Result + "/Next");
        Assert.Equal("You need more stars in this world to go on to the next one.", Text("GUI Root/PopupContainer/AlertContainer/Message"));
        Tap("GUI Root/PopupContainer/AlertContainer/OkButton");
        Wait(1);
        Assert.Equal("StageSelectScene2", Engine.LoadedLevel);
    }

    [Fact]
    public void NextAfterTheLastStageCountsTheStarsOfTheWorldsSoFar()
    {
        StarsUpToWorldTwo();
        WinShortLevel("2", "40");
        // The first OK closes the new-world alert; with the seeded stars, Next from world 2's last
        // stage then selects world 3 stage 1.
        Tap("GUI Root/PopupContainer/AlertContainer/OkButton");
        Tap(Result + "/Next");
        Assert.Equal(new[] { 3, 1 }, DataUtil.GetSelectedStage());
    }

    [Fact]
    public void BackKeyAsksToContinueOrLeave()
    {
        Play(1, 2);
        // Escape during play opens the alert: OK continues the level, and Cancel leaves for the
        // stage select.
        Commands.Key(KeyCode.Escape, 0);
        string alert = "GUI Root/PopupContainer/AlertContainer";
        Assert.Equal("Continue", Text(alert + "/OkButton/Label"));
        Tap(alert + "/OkButton");
        Assert.False(Active(alert));
        Commands.Key(KeyCode.Escape, 0);
        Tap(alert + "/CancelButton");
        Wait(1);
        Assert.Equal("StageSelectScene2", Engine.LoadedLevel);
    }
}
