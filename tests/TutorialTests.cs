/*
 * Drives the tutorial level through its numbered missions with simulated key presses, walks and
 * button taps. After each step it checks the mission number read from the game manager and which
 * labels, pointers and areas are shown. The steps must run in this order, because each check
 * expects the mission reached by the steps before it.
 */
using Player;
using UnityEngine;
using Xunit;

public class TutorialTests : LevelTest
{
    /// <summary>
    /// Reads Gm.iMission on each access, so every assert sees the live value.
    /// </summary>
    static int Mission { get { return Gm.iMission; } }

    [Fact]
    public void TutorialLeadsThroughItsMissionsInOrder()
    {
        Play(1, 1);
        Assert.Equal(1, Mission);
        Assert.Equal("Move right with the stick to the marked spot.", Text("GUI Root/TutorialLabel"));
        Assert.False(Active("GUI Root/ButtonContainer/CtrChange"));
        Assert.False(Active("GUI Root/ButtonContainer/Hint"));
        Assert.False(Active("GUI Root/TipLabel"));
        Assert.True(Active("GUI Root/TutorialStickPointer/arrow"));
        Assert.Equal(new Vector3(214, -80, -100), Obj("TutorialArea/PointArea").transform.localPosition);
        Assert.True(Active("TutorialArea/PointArea"));

        // Input away from the target: the checks expect x to stay within 1 of 0 and z to be
        // exactly -50.
        Commands.Key(KeyCode.LeftArrow, 0.5f);
        Assert.Equal(0, ManAt.x, 1);
        Commands.Key(KeyCode.UpArrow, 0.5f);
        Assert.Equal(-50, ManAt.z);

        WalkTo(260);
        // Reaching x 260 is expected to give mission 3; mission 2 is never checked.
        Assert.Equal(3, Mission);
        Assert.Equal(90, Obj("GUI Root/TutorialStickPointer/arrow").transform.localEulerAngles.z, 1);
        Commands.Key(KeyCode.UpArrow, 2.6f);
        Wait(1);
        Assert.Equal(4, Mission);
        WalkTo(-400);
        Assert.Equal(5, Mission);
        Assert.False(Active("GUI Root/TutorialStickPointer/arrow"));
        Assert.False(Active("TutorialArea/PointArea"));
        // At mission 5 the right arrow leaves the mission unchanged, and only the button tap after
        // it advances.
        Commands.Key(KeyCode.RightArrow, 0.5f);
        Assert.Equal(5, Mission);

        Button();
        Wait(1);
        Assert.Equal(6, Mission);
        Assert.True(Man.isMoveMode);
        WalkTo(80);
        Assert.Equal(7, Mission);
        Button();
        Wait(1);
        Assert.Equal(8, Mission);
        Assert.NotNull(Stick(3, 1).GetComponent<StickControl>());
        Button();
        Assert.Equal(9, Mission);
        WalkTo(-60);
        Assert.Equal(10, Mission);
        Commands.Key(KeyCode.UpArrow, 0.1f);
        Wait(1);
        Assert.Equal(11, Mission);
        Button();
        Wait(1);
        Assert.Equal(12, Mission);
        // The label is empty right after mission 12 and holds the next instruction only after the
        // 3 second wait.
        Assert.Equal("", Text("GUI Root/TutorialLabel"));
        Wait(3);
        Assert.Equal("Run left to the marked spot while the chain runs.", Text("GUI Root/TutorialLabel"));
        WalkTo(-280);
        Assert.Equal(13, Mission);

        // Touches row 3 sticks in order from 0 to 3, then settles the last one before the up key
        // completes mission 14.
        Contact(Stick(3, 0), Stick(3, 1));
        Contact(Stick(3, 1), Stick(3, 2));
        Contact(Stick(3, 2), Stick(3, 3));
        Settle(Stick(3, 3));
        Wait(3);
        Commands.Key(KeyCode.UpArrow, 0.1f);
        Assert.Equal(14, Mission);
        Assert.Equal("Well done! You cleared the tutorial.", Text("GUI Root/TutorialLabel"));
        Assert.False(Active("GUI Root/TutorialStickPointer"));
        // The result object is expected to be active only after this 5 second wait.
        Wait(5);
        Assert.True(Active(Result));
    }
}
