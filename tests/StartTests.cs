/*
 * Start-up tests. The splash checks the server version, the title scene builds and runs a domino
 * backdrop, and Play, Escape, the interstitial and the free-key gift are driven from the title.
 * The server version, the version URL and the ad view time are set before Boot or the scene load,
 * so that start-up reads them.
 */
using System;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class StartTests : GameTest
{
    const string Alert = "GUI Root/PopupContainer/AlertContainer";

    [Fact]
    public void NewerServerVersionStaysOnTheSplashWithTheUpdateAlert()
    {
        // A server version of 2 keeps the game on the splash with an update alert that has no
        // Cancel, and OK opens the market link.
        VersionServer.Version = "2";
        Engine.LoadScene("Splash");
        Wait(3);

        Assert.Equal("Splash", Engine.LoadedLevel);
        Assert.True(Active(Alert));
        Assert.Equal("A new version is out. Please update the game.", Text(Alert + "/Message"));
        Assert.False(Active(Alert + "/CancelButton"));
        Tap(Alert + "/OkButton");
        Assert.Contains("activity: market link opened", Log);
    }

    [Fact]
    public void SameVersionGoesOnToTheTitleKeepingThePlugins()
    {
        // Boot goes from the splash to the title; the plugin and ad objects outlive the scene
        // change, while the splash object does not.
        Boot();

        Assert.NotNull(GameObject.Find("NativePlugin"));
        Assert.NotNull(GameObject.Find("UnityAD"));
        Assert.Null(GameObject.Find("_SPlash"));
        Assert.Equal("30", Text("GUI Root/BMUI/key/keyLabel"));
    }

    [Fact]
    public void NoAnswerFromTheServerGoesOnToTheTitle()
    {
        // A listener on a free loopback port gives a port number and is then stopped, so the
        // version URL points at a port where nothing listens and the request fails.
        var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        closed.Start();
        Constants.VersionCheckUrl = "http://127.0.0.1:" + ((System.Net.IPEndPoint)closed.LocalEndpoint).Port + "/";
        closed.Stop();

        Boot();

        // The failed request is logged, and start-up still reaches the title.
        Assert.Contains("WWW error", Log);
    }

    [Fact]
    public void TitleBackdropRunsTheChainAndTurnsTheCameraRound()
    {
        Boot();
        Transform root = GameObject.Find("StickRoot").transform;
        // Only the direct children of StickRoot are sticks; GetComponentsInChildren also returns
        // the root itself and any deeper children.
        Transform[] sticks = root.GetComponentsInChildren<Transform>().Where(t => t.parent == root).ToArray();
        Assert.Equal(25, sticks.Length);
        Assert.Equal("domino_1|20", sticks[19].name);
        Assert.Equal(1474.478f, sticks[19].localPosition.x, 2);
        // The last stick lies four steps of 150 in z beyond 1300.4445.
        Assert.Equal(1300.4445f + 4 * 150, sticks[24].localPosition.z, 2);
        Assert.Equal(new Vector3(36, 165, 90), sticks[0].localScale);
        // From index 20 on, the sticks are of the infinite kind.
        Assert.Equal(MainLastStickCheck.StickType.infinite, sticks[20].GetComponent<MainLastStickCheck>().stickType);

        // At 1.7 s only the first stick has started; 5 s later all five infinite sticks have.
        Wait(1.7f);
        Assert.True(sticks[0].GetComponent<MainLastStickCheck>().isStart);
        Assert.False(sticks[20].GetComponent<MainLastStickCheck>().isStart);
        Wait(5);
        Assert.True(sticks.Skip(20).All(s => s.GetComponent<MainLastStickCheck>().isStart));

        float[] viewX = { 1288.388f, -1248.463f, 1926.884f, -205.1594f, 1288.388f };
        Transform camera = GameObject.Find("Camera").transform;
        foreach (float x in viewX)
        {
            // Each round drops the stick at index 18 and collides it twice with the next. After
            // 2.5 s the camera reaches the next x, and that stick is back at -1525.522 + 19 × 150
            // and idle; the fifth x equals the first.
            sticks[18].localPosition = new Vector3(0, -500, 0);
            Engine.Collide(sticks[18].gameObject, sticks[19].gameObject);
            Engine.Collide(sticks[18].gameObject, sticks[19].gameObject);
            Wait(2.5f);
            Assert.Equal(x, camera.localPosition.x, 1);
            Assert.Equal(-1525.522f + 19 * 150, sticks[18].localPosition.x, 2);
            Assert.False(sticks[18].GetComponent<MainLastStickCheck>().isStart);
        }
    }

    [Fact]
    public void PlayGoesToTheStageSelectThroughTheTransition()
    {
        Boot();
        // The title logs no banner; Play plays the button sound, hides the banner, removes Movie
        // and hides itself, and the stage select loads within 1 s.
        Assert.DoesNotContain("AdMob: banner shown", Log);

        Tap("GUI Root/PlayButton");

        Assert.Contains("sound: button", Log);
        Assert.Contains("AdMob: banner hidden", Log);
        Assert.Null(GameObject.Find("Movie"));
        Assert.False(Active("GUI Root/PlayButton"));
        Assert.Equal("MainScene", Engine.LoadedLevel);
        Wait(1);
        Assert.Equal("StageSelectScene2", Engine.LoadedLevel);
    }

    [Fact]
    public void BackKeyAsksBeforeQuitting()
    {
        Boot();
        Commands.Key(KeyCode.Escape, 0);
        Assert.True(Active(Alert));
        Assert.Equal("Do you want to quit the game?", Text(Alert + "/Message"));
        // Overwriting the message shows that a second Escape leaves the open alert as it is.
        Get<UILabel>(Alert + "/Message").text = "still open";
        Commands.Key(KeyCode.Escape, 0);
        Assert.Equal("still open", Text(Alert + "/Message"));

        // Cancel closes the alert without quitting; OK on a new alert requests the quit.
        Tap(Alert + "/CancelButton");
        Assert.False(Active(Alert));
        Assert.False(Engine.QuitRequested);

        Commands.Key(KeyCode.Escape, 0);
        Tap(Alert + "/OkButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void InterstitialShowsThreeSecondsAfterTheTitleOnceARun()
    {
        UnityPlayerActivity.WhaffInstalled = "Y";
        Boot();
        // The interstitial shows between 2.5 s and 3.5 s after the title, and not again when
        // MainScene loads once more in the same run.
        Wait(2.5f);
        Assert.Equal(0, Count("interstitial displayed"));
        Wait(1);
        Assert.Equal(1, Count("interstitial displayed"));

        Engine.LoadScene("MainScene");
        Wait(4);
        Assert.Equal(1, Count("interstitial displayed"));
    }

    [Fact]
    public void FreeKeyGiftWaitsForTheAdTermAndGivesAKey()
    {
        // An ad view 14 minutes ago keeps the gift hidden, and one 16 minutes ago shows it.
        long now = UnityAdMgr.CurrentTimeMillis();
        DataUtil.SetAdViewTime(now - 14 * 60 * 1000);
        Boot();
        Wait(1);
        Assert.False(Active("GUI Root/BMUI/GiftObject"));

        DataUtil.SetAdViewTime(now - 16 * 60 * 1000);
        Engine.LoadScene("MainScene");
        Wait(1);
        Assert.True(Active("GUI Root/BMUI/GiftObject"));

        // A skipped ad gives nothing and leaves the gift shown; a finished ad plays the gift
        // sound, adds a key, stamps the view time and hides the gift.
        Advertisement.Result = ShowResult.Skipped;
        Tap("GUI Root/BMUI/GiftObject");
        Wait(1);
        Assert.Equal(30, DataUtil.GetKey());
        Assert.True(Active("GUI Root/BMUI/GiftObject"));

        Advertisement.Result = ShowResult.Finished;
        Tap("GUI Root/BMUI/GiftObject");
        Wait(0.1f);
        Assert.Contains("sound: gift", Log);
        Assert.Equal(31, DataUtil.GetKey());
        Assert.Equal("31", Text("GUI Root/BMUI/key/keyLabel"));
        Assert.True(DataUtil.GetAdViewTime() >= now);
        Wait(1);
        Assert.False(Active("GUI Root/BMUI/GiftObject"));

        // After a reset and a new boot, the stamped time still keeps the gift hidden.
        Engine.Reset();
        Boot();
        Wait(1);
        Assert.False(Active("GUI Root/BMUI/GiftObject"));
    }

    [Fact]
    public void SecondTitleHoldsThePoseAndPlaysOn()
    {
        Open("MainGm1Scene");
        Wait(1);
        // The second title holds the pull animation at 0.75 s, and Play still leads to the stage
        // select.
        AnimationState pull = GameObject.Find("Character").animation["pull"];
        Assert.True(pull.enabled);
        Assert.Equal(0.75f, pull.time);

        Tap("GUI Root/PlayButton");
        Wait(1);
        Assert.Equal("StageSelectScene2", Engine.LoadedLevel);
    }
}
