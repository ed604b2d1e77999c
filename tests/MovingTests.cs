/*
 * Movement tests on levels built through LevelTest. Floors writes world 9 stage 1 with a raised
 * floor and a ladder; each test plays it, moves the character with keys, and then checks its
 * position, its lane depth and the ground it stands on. Climb reuses Floors so that the fall test
 * starts from the top of the ladder.
 */
using Player;
using UnityEngine;
using Xunit;

public class MovingTests : LevelTest
{
    // Row 0 cols 0-3, a step up to row 1 cols 4-6, a ladder at col 6 up to row 4 cols 6-7.
    void Floors()
    {
        // Level adds the row 0 floor, the entrance and the exit by itself, so only the raised
        // rows, the ladder and one domino are listed here; lastCol 3 puts the exit at the end of
        // row 0.
        Level("1", 3, 0, Ground(1, 4), Ground(1, 5), Ground(1, 6), Ground(4, 6), Ground(4, 7),
            Piece(MapGm.MapInfo.LADDER, 1, 6), Domino(0, 2));
    }

    [Fact]
    public void LevelStartsWithTheCharacterComingOutOfTheEntrance()
    {
        DataUtil.SaveSelectedStage(1, 2);
        Open("game2");
        // Stage 1-2 is opened directly instead of through Play, so the camera can be checked 0.8 s
        // into the entrance, before Play's 2.6 s wait would have passed.
        Vector3 home = Obj("Camera3d").transform.position;
        Wait(0.8f);
        Assert.True(Obj("Camera3d").transform.position.z > home.z + 100);
        Wait(1.8f);
        Assert.Equal("2", Text("GUI Root/MoveLabel"));
        Assert.Equal("30", Text("GUI Root/ButtonContainer/key/keyLabel"));
        Assert.Equal(60, Gm.gameTimeA);
        Assert.Contains("sound: dooropen", Log);
        Assert.Contains("sound: doorclose", Log);
        Assert.Equal(-50, ManAt.z);
        Assert.Equal(5, ManAt.y, 1);
        Assert.False(Get<MakeMapGm>("_GM").outDoorControl.isOpen);

        // Game time falls by one unit for each second of waiting, and the progress bar shows that
        // time as a fraction of 60.
        float time = Gm.gameTime;
        Wait(1);
        Assert.Equal(time - 1, Gm.gameTime, 1);
        Assert.Equal(Gm.gameTime / 60, Gm.TimeProgressBar.value, 3);
    }

    [Fact]
    public void WalksJumpsFallsAndStepsIntoTheLane()
    {
        Floors();
        Play(9, 1);
        Commands.Stick(90, 1.9f);
        Assert.InRange(ManAt.x, 110, 125);

        // Up moves the character from the walk lane (z -50) into the domino lane (z -6), snapping
        // x to 106; down moves it back.
        Commands.Key(KeyCode.UpArrow, 0.1f);
        Wait(1);
        Assert.Equal(-6, ManAt.z);
        Assert.Equal(106, ManAt.x, 1);
        Assert.True(Gm.isRightStart);
        Commands.Key(KeyCode.DownArrow, 0.1f);
        Wait(1);
        Assert.Equal(-50, ManAt.z);

        // Walking right to x 230 climbs the step onto row 1; walking back to 180 drops it to row
        // 0, as the landed ground names show.
        WalkTo(230);
        Assert.Equal(45, ManAt.y, 1);
        Assert.Equal("ground_1|4", Global.landGround.name);

        WalkTo(180);
        Assert.Equal(5, ManAt.y, 1);
        Assert.Equal("ground_0|3", Global.landGround.name);
    }

    // From the entrance up the ladder at col 6 to row 4.
    void Climb()
    {
        Floors();
        Play(9, 1);
        WalkTo(380);
        // Up is held for 2.6 s to climb from the row 1 floor to the row 4 floor.
        Commands.Key(KeyCode.UpArrow, 2.6f);
        Wait(1);
    }

    [Fact]
    public void ClimbsALadderUpAndDown()
    {
        Climb();
        Assert.Equal(165, ManAt.y, 1);
        Assert.Equal(-50, ManAt.z);
        Assert.Equal("ground_4|6", Global.landGround.name);

        Commands.Key(KeyCode.DownArrow, 0.1f);
        Commands.Key(KeyCode.DownArrow, 2.6f);
        Wait(1);
        Assert.Equal(45, ManAt.y, 1);
        Assert.Equal("ground_1|6", Global.landGround.name);
    }

    [Fact]
    public void ALongFallKills()
    {
        Climb();
        // Walking right off the row 4 floor gives a fall long enough to fail the level with the
        // fall reason, and the fail is counted only once.
        Engine.Press(KeyCode.RightArrow);
        Wait(2.5f);
        Engine.Release(KeyCode.RightArrow);
        Wait(3);
        Assert.True(Active(Fail));
        Assert.Equal("You fell too far.", Reason);
        Assert.Equal(1, Count("Die:FAIL1"));
    }
}
