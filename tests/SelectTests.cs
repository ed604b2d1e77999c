/*
 * Tests for the stage select scene. The world record and the stage record turn with swipes and
 * show locks, stars and colours, while Next, Start and Back move between them. Starting a stage
 * spends a key and loads game2; the settings, help and store popups, key billing, the gift and the
 * interstitial are checked from the same scene. Each test seeds saved data through DataUtil before
 * opening the scene, and the asserted records reflect that data.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class SelectTests : GameTest
{
    /// <summary>
    /// Record items are named item plus a multiple of the degrees per item passed to Turn: 0, 50,
    /// 100 for worlds and 0, 17, 34 for stages.
    /// </summary>
    const string Worlds = "GUI Root/WorldRecord/SubContainer/Record/";
    const string Stages = "GUI Root/StageRecord/SubContainer/Record/";
    const string Alert = "GUI Root/PopupContainer/AlertContainer";
    const string Buttons = "GUI Root/Setting/ButtonContainer/";

    // A swipe that turns the record by the given number of items of perDegrees each.
    static void Turn(int items, float perDegrees) { Commands.Swipe(-items * perDegrees / 0.193f); Wait(1); }

    /// <summary>
    /// Returns the RecordUI of a record under GUI Root, used for its visibility and its current
    /// item.
    /// </summary>
    RecordUI Record(string name) { return Get<RecordUI>("GUI Root/" + name); }

    [Fact]
    public void WorldRecordShowsLocksAndStarsAndTurns()
    {
        DataUtil.SaveOpenWorld(2);
        DataUtil.SaveGameData(1, 1, 3);
        DataUtil.SaveGameData(2, 1, 2);
        Open("StageSelectScene2");

        // With world 2 opened, the first two world items show open and the other three are locked.
        Assert.Equal(new[] { "open", "open", "lock", "lock", "lock" },
            new[] { 0, 50, 100, 150, 200 }.Select(d => Get<UISprite>(Worlds + "item" + d + "/Lock").spriteName));
        Assert.Equal("Next World 3 / 80", Text(Worlds + "item0/StarInfo"));
        Assert.Equal("Next World 5 / 160", Text(Worlds + "item50/StarInfo"));
        Assert.Equal(Constants.RecordTextColor, Get<UILabel>(Worlds + "item0").color);

        // Turning one item makes item 1 current, gives its label the record colour and starts the
        // dancer's hip-hop animation.
        Turn(1, 50);
        Assert.Equal(1, Record("WorldRecord").curItem);
        Assert.Equal(Constants.RecordTextColor, Get<UILabel>(Worlds + "item50").color);
        Assert.True(GameObject.Find("Dancer").animation.IsPlaying("hiphop"));

        Turn(1, 50);
        // A locked world's label turns gray, and Next on it only plays the lock sound, leaving the
        // world record visible.
        Assert.Equal(Color.gray, Get<UILabel>(Worlds + "item100").color);
        Tap("GUI Root/Next");
        Assert.Contains("sound: lock", Log);
        Assert.True(Record("WorldRecord").isVisible);

        // After turning back to world 2, Next hides the world record and shows its stages, the
        // Start button and the world title.
        Turn(-1, 50);
        Tap("GUI Root/Next");
        Assert.False(Record("WorldRecord").isVisible);
        Assert.True(Record("StageRecord").isVisible);
        Assert.True(Active("GUI Root/Start"));
        Assert.Equal("Hip-Hop\nWorld", Text("GUI Root/TextLabel"));
    }

    [Fact]
    public void WorldPastTheLimitShowsTheUpdateAlert()
    {
        DataUtil.SaveOpenWorld(5);
        Open("StageSelectScene2");
        // With five worlds open, Next on the fourth item shows the update alert and the world
        // record stays visible.
        Turn(3, 50);
        Tap("GUI Root/Next");
        Assert.True(Active(Alert));
        Assert.Equal("This world is coming in an update.", Text(Alert + "/Message"));
        Assert.True(Record("WorldRecord").isVisible);
    }

    [Fact]
    public void StageRecordSpendsAKeyAndStartsTheLevel()
    {
        DataUtil.SaveGameData(1, 1, 2);
        Open("StageSelectScene2");
        Tap("GUI Root/Next");
        Wait(1);
        // Stage 1, saved with 2 stars, shows star2 in the record colour and star3 in the second
        // colour.
        Assert.Equal(Constants.RecordTextColor, Get<UISprite>(Stages + "item0/StarContainer/star2").color);
        Assert.Equal(Constants.RecordTextColor2, Get<UISprite>(Stages + "item0/StarContainer/star3").color);
        Assert.Equal(new[] { "open", "open", "lock" },
            new[] { 0, 17, 34 }.Select(d => Get<UISprite>(Stages + "item" + d + "/Lock").spriteName));

        // Turning two stages onto the locked stage 3 and tapping Start only plays the lock sound;
        // no key is spent.
        Turn(2, 17);
        Assert.Equal(2, Record("StageRecord").curItem);
        Tap("GUI Root/Start");
        Assert.Contains("sound: lock", Log);
        Assert.Equal(30, DataUtil.GetKey());

        Turn(-1, 17);
        // After turning back to stage 2, two Start taps spend one key, 30 to 29, select stage 1-2
        // and load game2 within 2 s.
        Tap("GUI Root/Start");
        Tap("GUI Root/Start");
        Assert.Equal(29, DataUtil.GetKey());
        Assert.Equal("29", Text("GUI Root/BMUI/key/keyLabel"));
        Assert.Equal(new[] { 1, 2 }, DataUtil.GetSelectedStage());
        Wait(2);
        Assert.Equal("game2", Engine.LoadedLevel);
    }

    [Fact]
    public void WithoutKeysTheStartButtonWarns()
    {
        DataUtil.SetKey(0);
        Open("StageSelectScene2");
        Tap("GUI Root/Next");
        Tap("GUI Root/Start");
        // With no keys, Start starts the key icon's scale tween, plays the lock sound, and the
        // scene stays loaded.
        Assert.True(Get<TweenScale>("GUI Root/BMUI/key").enabled);
        Assert.Contains("sound: lock", Log);
        Wait(2);
        Assert.Equal("StageSelectScene2", Engine.LoadedLevel);
    }

    [Fact]
    public void BackReturnsToTheWorldsAndThenAsksToQuit()
    {
        Open("StageSelectScene2");
        Tap("GUI Root/Next");
        // Back from the stages first returns to the world record without an alert; the second Back
        // asks to quit, and after Cancel, Escape opens the same alert.
        Tap("GUI Root/Back");
        Assert.True(Record("WorldRecord").isVisible);
        Assert.False(Active(Alert));

        Tap("GUI Root/Back");
        Assert.Equal("Do you want to quit the game?", Text(Alert + "/Message"));
        Tap(Alert + "/CancelButton");
        Commands.Key(KeyCode.Escape, 0);
        Assert.True(Active(Alert));
    }

    [Fact]
    public void BackFromALevelOpensThatWorldsStages()
    {
        // A selected stage 2-2 with isMainStart cleared brings the scene up on world 2's stages at
        // item 1, as it does on a return from a level.
        DataUtil.SaveOpenWorld(2);
        DataUtil.SaveGameData(2, 1, 1);
        DataUtil.SaveSelectedStage(2, 2);
        Boot();
        MainGm.isMainStart = false;
        Engine.LoadScene("StageSelectScene2");
        Wait(1);

        Assert.True(Record("StageRecord").isVisible);
        Assert.Equal(1, Record("StageRecord").curItem);
        Assert.True(Active("GUI Root/Start"));
        Assert.Equal("Hip-Hop\nWorld", Text("GUI Root/TextLabel"));
    }

    [Fact]
    public void SettingsSwitchSoundAndOpenHelpAndStore()
    {
        Open("StageSelectScene2");
        // The settings button moves the button container between y -160 and y 420, each move
        // finishing within 1.1 s.
        Tap("GUI Root/Setting/SettingButton");
        Wait(1.1f);
        Assert.Equal(-160, Obj(Buttons).transform.localPosition.y);
        Tap("GUI Root/Setting/SettingButton");
        Wait(1.1f);
        Assert.Equal(420, Obj(Buttons).transform.localPosition.y);

        // Music off, then sound off, sets the music and effect buses to 0 and saves the setting.
        // After a reload the music sprite is still off and the dance bus is 0; turning music on
        // sets it to 1.
        Tap(Buttons + "music");
        Tap(Buttons + "sound");
        Assert.False(DataUtil.GetMusic());
        Assert.Equal(0, MasterAudio.GrabBusByName("music").volume);
        Assert.Equal(0, MasterAudio.GrabBusByName("effect").volume);
        Assert.Equal("sound_off", Get<UISprite>(Buttons + "sound").spriteName);
        Engine.LoadScene("StageSelectScene2");
        Engine.Step();
        Assert.Equal("music_off", Get<UISprite>(Buttons + "music").spriteName);
        Assert.Equal(0, MasterAudio.GrabBusByName("dance").volume);
        Tap(Buttons + "music");
        Assert.Equal(1, MasterAudio.GrabBusByName("dance").volume);

        // While help is open the key icon does not open the store; once help is closed it does.
        Tap(Buttons + "help");
        Assert.True(Active("GUI Root/PopupContainer/HelpContainer"));
        Tap("GUI Root/BMUI/key");
        Assert.False(Active("GUI Root/PopupContainer/Store Container"));
        Tap(Buttons + "help");
        Assert.False(Active("GUI Root/PopupContainer/HelpContainer"));
        Tap("GUI Root/BMUI/key");
        Assert.True(Active("GUI Root/PopupContainer/Store Container"));
    }

    [Fact]
    public void HelpListsTheDominoKinds()
    {
        Open("StageSelectScene2");
        Tap(Buttons + "help");
        Wait(0.1f);
        string grid = "GUI Root/PopupContainer/HelpContainer/Scroll/Grid/";
        Assert.Equal("domino_airwalk", Get<UISprite>(grid + "domino_airwalk/domino").spriteName);
        Assert.Equal("Air Walk Domino", Text(grid + "domino_airwalk/Label"));
        Assert.Equal(10, Obj(grid).GetComponentsInChildren<UIButton>().Length);

        // Tapping a grid entry closes help and opens that domino's page.
        Tap(grid + "domino_wall");
        Assert.False(Active("GUI Root/PopupContainer/HelpContainer"));
        string page = "GUI Root/PopupContainer/NewBlockContainer/";
        Assert.Equal("domino_wall", Get<UISprite>(page + "domino").spriteName);
        Assert.Equal("Wall Domino", Text(page + "Name"));
        Assert.StartsWith("The wall domino", Text(page + "Text"));

        Tap(page + "Close");
        Tap(Buttons + "help");
        Tap("GUI Root/PopupContainer/HelpContainer/Close");
        Assert.False(Active("GUI Root/PopupContainer/HelpContainer"));
    }

    [Fact]
    public void StoreSellsKeyPacksThroughBilling()
    {
        Open("StageSelectScene2");
        // The five prices arrive as one string and fill the packs in order, so the second pack
        // shows $3.
        GameObject.Find("NativePlugin").SendMessage("SetPriceInfo", "$1|$3|$5|$10|$50");
        Wait(1.1f);
        Tap("GUI Root/BMUI/key");
        Wait(0.1f);
        string grid = "GUI Root/PopupContainer/Store Container/Scroll/Grid/";
        Assert.Equal("x 35", Text(grid + "storeItem_2/Key count"));
        Assert.Equal("$3", Text(grid + "storeItem_2/Price"));
        Assert.False(Active(grid + "storeItem_1/Sale"));
        Assert.Equal("15%", Text(grid + "storeItem_2/Percent"));
        // The open store sets the time scale to 0, and a paid purchase closes it and sets it back
        // to 1.
        Assert.Equal(0, Time.timeScale);

        // Unpaid, buying pack 2 logs "not paid" and keeps 30 keys; once paid, pack 5 adds 750
        // keys, for 780.
        Tap(grid + "storeItem_2");
        Assert.Equal(30, DataUtil.GetKey());
        Assert.Contains("not paid", Log);

        UnityPlayerActivity.Paid = true;
        Tap(grid + "storeItem_5");
        Assert.Equal(780, DataUtil.GetKey());
        Assert.Equal("780", Text("GUI Root/BMUI/key/keyLabel"));
        Assert.Equal("Thank you! Your keys have been added.", Text(Alert + "/Message"));
        Assert.False(Active("GUI Root/PopupContainer/Store Container"));
        Assert.Equal(1, Time.timeScale);

        // A success message for the id key9 reports a failed purchase and adds no keys.
        GameObject.Find("NativePlugin").SendMessage("PurchaseSuccess", "key9");
        Assert.Equal("The purchase failed.", Text(Alert + "/Message"));
        Assert.Equal(780, DataUtil.GetKey());
    }

    [Fact]
    public void StoreWithoutMarketPricesShowsDashes()
    {
        Open("StageSelectScene2");
        Tap("GUI Root/BMUI/key");
        Wait(0.1f);
        // Without prices from the plugin, each price label shows a dash.
        Assert.Equal("-", Text("GUI Root/PopupContainer/Store Container/Scroll/Grid/storeItem_1/Price"));
    }

    [Fact]
    public void GiftAndInterstitialOnTheSelectScreen()
    {
        // With WhaffInstalled set to Y the interstitial shows once when the scene opens and not
        // again after a reload, and the gift adds one key, 30 to 31.
        UnityPlayerActivity.WhaffInstalled = "Y";
        Open("StageSelectScene2");
        Wait(1);
        Assert.Equal(1, Count("interstitial displayed"));
        Tap("GUI Root/BMUI/GiftObject");
        Wait(0.1f);
        Assert.Equal(31, DataUtil.GetKey());
        Assert.Equal("31", Text("GUI Root/BMUI/key/keyLabel"));

        Engine.LoadScene("StageSelectScene2");
        Wait(1);
        Assert.Equal(1, Count("interstitial displayed"));
    }
}
