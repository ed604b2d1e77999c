/*
 * Tests for the world page scene, the stage grid scene, the transitions and the loading scene.
 * Taps move the scroll bar and the buttons and start close transitions; the tests wait them out
 * and check which scene has loaded.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
    [Fact]
    public void WorldPagesScrollAndStartTheirTransitions()
    {
        Open("WorldGmScene");
        Assert.False(Active("GUI Root/Prev"));
        Assert.True(Active("GUI Root/Next"));

        Tap("GUI Root/Next");
        Assert.True(Active("GUI Root/Prev") && Active("GUI Root/Next"));
        // Four Next taps in all bring the scroll bar to 1 and hide Next; one Prev goes back a
        // quarter, to 0.75.
        for (int i = 0; i < 3; i++) Tap("GUI Root/Next");
        Assert.Equal(1f, Get<UIScrollBar>("GUI Root/ScrollBar").value);
        Assert.False(Active("GUI Root/Next"));
        Tap("GUI Root/Prev");
        Assert.Equal(0.75f, Get<UIScrollBar>("GUI Root/ScrollBar").value);

        Tap("GUI Root/ScrollView/World1");
        // The close transition is still off 0.2 s after the tap and on by 0.4 s, with Back hidden
        // until the scene changes.
        Wait(0.2f);
        Assert.False(Active("EmTransitionCloseWorld"));
        Wait(0.2f);
        Assert.True(Active("EmTransitionCloseWorld"));
        Assert.False(Active("GUI Root/Back"));
        Wait(1);
        Assert.Equal("StageSelectGmScene", Engine.LoadedLevel);
    }

    [Fact]
    public void StageGridOpensItsStagesAndStartsTheGame()
    {
        Open("StageSelectGmScene");
        UILabel[] labels = Obj("GUI Root/StageGrid").GetComponentsInChildren<UILabel>();
        Assert.Equal(Enumerable.Range(1, 24).Select(i => i.ToString()), labels.Select(l => l.text));
        Assert.Equal(27, PlayerPrefs.GetInt("ClearStage"));

        // Clicking stage 7 returns no error, saves "7" as the file name and starts the gameplay
        // transition.
        Assert.Null(Commands.Execute("click StageGrid/LevelContainer/Level 7"));
        Assert.Equal("7", PlayerPrefs.GetString("FileName"));
        Wait(0.4f);
        Assert.True(Active("EmTransitionCloseGamePlay"));

        Engine.LoadScene("StageSelectGmScene");
        Engine.Step();
        Tap("GUI Root/Back");
        Wait(1);
        Assert.Equal("WorldGmScene", Engine.LoadedLevel);
    }

    [Fact]
    public void TransitionsTurnTheButtonsOffAndBackOnThenLoadTheirScene()
    {
        Open("WorldGmScene");
        GameObject back = Obj("GUI Root/Back"), prev = Obj("GUI Root/Prev"), world3 = Obj("GUI Root/ScrollView/World3");
        Tap("GUI Root/Back");
        Wait(0.4f);
        // 0.4 s after Back, the buttons are off while the world scene is still loaded; by 0.9 s
        // MainScene has loaded and they are on again, with Prev still off.
        Assert.False(back.activeSelf || world3.activeSelf);
        Assert.Equal("WorldGmScene", Engine.LoadedLevel);
        Wait(0.5f);
        Assert.Equal("MainScene", Engine.LoadedLevel);
        Assert.True(back.activeSelf && world3.activeSelf);
        Assert.False(prev.activeSelf);
    }

    [Fact]
    public void LoadingScreenCyclesItsDotsAndOutlivesTheLoadUntilItCompletes()
    {
        Open("LoadingScene");
        // The label is read every 0.2 s: one more dot each time up to four, then no dots, then one
        // again.
        string[] shown = Enumerable.Range(0, 6).Select(i => { Wait(0.2f); return Text("Loading/Label"); }).ToArray();
        Assert.Equal(new[] { "Loading.", "Loading..", "Loading...", "Loading....", "Loading", "Loading." }, shown);

        Wait(0.8f);
        Assert.Equal("MainScene", Engine.LoadedLevel);
        // Right after MainScene loads, the Loading object still exists; one step later it is gone.
        Assert.NotNull(GameObject.Find("Loading"));
        Engine.Step();
        Assert.Null(GameObject.Find("Loading"));
    }
}
