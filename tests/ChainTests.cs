/*
 * Builds short rows of dominoes, pushes the first, and feeds contacts between them to check how
 * each stick type reacts. A chain that ends on the complete stick opens the door. A chain that
 * stops early, leaves dominoes standing, loses a domino off the stage or crashes fails with its
 * own reason. Twin, delay, remover, wall, infinite, airWalk, gone, up and emptyFill sticks are
 * each shown splitting, waiting, removing ground, blocking, turning, vanishing, rising or filling
 * a gap. Positions are set by hand to stand in for falling motion.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;
using T = StickControl.StickType;

public class ChainTests : LevelTest
{
    static StickControl Control(int row, int col) { return Stick(row, col).GetComponent<StickControl>(); }

    // Floor cols 0-6 with the given dominoes on row 0 from col 1; pushed from col 1 to the right.
    void Chain(params T[] kinds)
    {
        // Kinds go to cols 1, 2, … in order, so Chain(normal, normal, complete) puts the complete
        // stick at col 3 (x 189).
        Level("4", 6, 0, kinds.Select((k, i) => Domino(0, i + 1, k)).ToArray());
        Play(9, 4);
        // x 45 is left of col 1 (x 63), so the first domino falls to the right.
        Push(45);
        Assert.True(Control(0, 1).isStarted);
        Assert.True(Control(0, 1).isRight);
    }

    [Fact]
    public void ChainEndingOnTheCompleteStickWins()
    {
        Chain(T.normal, T.normal, T.complete);
        // A contact stops the hitting domino and starts the one it hits.
        Contact(Stick(0, 1), Stick(0, 2));
        Assert.True(Control(0, 1).isStoped);
        Assert.True(Control(0, 2).isStarted);
        Contact(Stick(0, 2), Stick(0, 3));
        // Settling the complete stick, the last one, counts as the chain ending there.
        Settle(Stick(0, 3));
        Wait(1);
        Assert.True(Get<MakeMapGm>("_GM").inDoorControl.isOpen);
        Assert.False(Active(Fail));
    }

    [Fact]
    public void ChainComingToRestWithDominoesStandingFails()
    {
        Chain(T.normal, T.normal, T.complete);
        // Only col 1 comes to rest while cols 2 and 3 still stand, so the stage fails within 2 s.
        Settle(Stick(0, 1));
        Wait(2);
        Assert.True(Active(Fail));
        Assert.Equal("Some dominoes are still standing.", Reason);
    }

    [Fact]
    public void CompleteStickHitByAStoppedOneFails()
    {
        Chain(T.normal, T.normal, T.complete);
        Contact(Stick(0, 1), Stick(0, 2));
        Contact(Stick(0, 2), Stick(0, 3));
        // Col 1 is already stopped when it touches the complete stick at col 3, which gives a
        // different failure reason.
        Contact(Stick(0, 1), Stick(0, 3));
        Wait(2);
        Assert.Equal("A domino stopped before the end.", Reason);
    }

    [Fact]
    public void StickFallingAwayFails()
    {
        Chain(T.normal, T.complete);
        // y -60 is below the floor, so the domino is counted as fallen off the stage.
        Stick(0, 1).transform.localPosition = new Vector3(63, -60, 0);
        Wait(2);
        Assert.Equal("A domino fell off the stage.", Reason);
    }

    [Fact]
    public void TwinSplitsWhenHitFromAboveAndBlowsUpWhenHitLevel()
    {
        Chain(T.normal, T.twin, T.twin, T.complete);
        // y 137 puts col 1 above the twin at col 2, so the contact counts as from above.
        Stick(0, 1).transform.localPosition = new Vector3(63, 137, 0);
        Wait(0.05f);
        Contact(Stick(0, 1), Stick(0, 2));
        Wait(0.2f);
        // A split twin is replaced by _01, falling left, and _02, falling right.
        GameObject left = Commands.Find("StickContainer/domino_0|2_01"), right = Commands.Find("StickContainer/domino_0|2_02");
        Assert.True(left.GetComponent<StickControl>().isStarted);
        Assert.False(left.GetComponent<StickControl>().isRight);
        Assert.True(right.GetComponent<StickControl>().isRight);
        Assert.Null(Commands.Find("StickContainer/domino_0|2"));
        Assert.Contains("sound: dominotwin", Log);

        // The right half hits the next twin level, which ends in a crash.
        Contact(right, Stick(0, 3));
        Wait(2);
        Assert.Equal("The dominoes crashed.", Reason);
    }

    [Fact]
    public void DelayStickStartsASecondAfterItIsHit()
    {
        Chain(T.normal, T.delay, T.complete);
        Contact(Stick(0, 1), Stick(0, 2));
        Assert.False(Control(0, 2).isStarted);
        Assert.True(Control(0, 2).isStartWait);
        // The delay stick waits before starting; 1.2 s is past its one-second wait.
        Wait(1.2f);
        Assert.True(Control(0, 2).isStarted);
        Assert.True(Control(0, 2).isRight);
    }

    [Fact]
    public void RemoverTakesAwayItsGroundAndItself()
    {
        Chain(T.normal, T.remover, T.complete);
        Contact(Stick(0, 1), Stick(0, 2));
        Wait(0.1f);
        Assert.Null(Commands.Find("GroundContainer/ground_0|2"));
        // The remover takes away col 2's ground and itself, and col 1 ends at x 126, col 2's
        // place. Two StickControls remain: cols 1 and 3.
        Assert.Equal(126, Stick(0, 1).transform.localPosition.x);
        Assert.Equal(2, Commands.Find("StickContainer").GetComponentsInChildren<StickControl>().Length);
    }

    [Fact]
    public void WallBlowsUpOnlyWhenHitFromAbove()
    {
        Chain(T.normal, T.wall, T.normal, T.complete);
        Contact(Stick(0, 1), Stick(0, 2));
        Assert.Contains("sound: dominowall", Log);
        Wait(0.2f);
        Assert.False(Active(Fail));

        // Raising col 3 above the wall at col 2 makes its contact come from above, which blows the
        // wall up.
        Stick(0, 3).transform.localPosition = new Vector3(189, 137, 0);
        Wait(0.05f);
        Contact(Stick(0, 3), Stick(0, 2));
        Wait(2);
        Assert.Equal("The dominoes crashed.", Reason);
    }

    [Fact]
    public void InfiniteStickTurnsAtAFixStickAndEndsOnAStick()
    {
        Level("5", 6, 0, Domino(0, 1), Domino(0, 2, T.infinite), Piece(MapGm.MapInfo.FIX_STICK, 0, 3), Domino(0, 4, T.complete));
        Play(9, 5);
        Push(45);
        Contact(Stick(0, 1), Stick(0, 2));
        // Hitting the fix stick at col 3 turns the infinite stick left instead of stopping it.
        // Touching col 1 afterwards stops it.
        Contact(Stick(0, 2), Obj("GroundContainer/fix_0|3"));
        Assert.False(Control(0, 2).isRight);
        Assert.False(Control(0, 2).isStoped);
        Contact(Stick(0, 2), Stick(0, 1));
        Assert.True(Control(0, 2).isStoped);
    }

    [Fact]
    public void GoneAndAirWalkSticksDisappear()
    {
        // The airWalk stick at col 2 vanishes on being hit. The gone stick at col 3 starts, then
        // vanishes when it reaches the lower ground at row -1 col 4.
        Level("6", 6, 0, Domino(0, 1), Domino(0, 2, T.airWalk), Domino(0, 3, T.gone), Domino(0, 5, T.complete), Ground(-1, 4));
        Play(9, 6);
        Push(45);
        Contact(Stick(0, 1), Stick(0, 2));
        Contact(Stick(0, 2), Stick(0, 3));
        Assert.Null(Commands.Find("StickContainer/domino_0|2"));
        Assert.True(Control(0, 3).isStarted);

        Contact(Stick(0, 3), Obj("GroundContainer/ground_-1|4"));
        Assert.Null(Commands.Find("StickContainer/domino_0|3"));
    }

    [Fact]
    public void UpStickRisesAndEndsHighUp()
    {
        Chain(T.normal, T.up, T.complete);
        Contact(Stick(0, 1), Stick(0, 2));
        Assert.True(Control(0, 2).isStarted);
        Velocity(Stick(0, 2), 1);
        // With upward velocity and y 900, the up stick stops with endType 6.
        Stick(0, 2).transform.localPosition = new Vector3(126, 900, 0);
        Wait(0.1f);
        Assert.True(Control(0, 2).isStoped);
        Assert.Equal(6, Control(0, 2).endType);
    }

    [Fact]
    public void EmptyFillLaysTheMissingGround()
    {
        // The floor covers cols 0-2, plus a ground at col 4, which leaves a gap at col 3.
        Level("7", 2, 0, Domino(0, 1), Domino(0, 2, T.emptyFill), Ground(0, 4), Domino(0, 4, T.complete));
        Play(9, 7);
        Push(45);
        Contact(Stick(0, 1), Stick(0, 2));
        // Rotating to 270 degrees lays the emptyFill stick flat, which fills the gap with
        // ground_0|3 and removes the stick.
        Stick(0, 2).transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
        Wait(0.1f);
        Assert.NotNull(Commands.Find("GroundContainer/ground_0|3"));
        Assert.Null(Commands.Find("StickContainer/domino_0|2"));
    }

    [Fact]
    public void StartedDominoReachingTheCharacterInTheLaneKills()
    {
        Level("4", 6, 0, Domino(0, 1), Domino(0, 2), Domino(0, 3, T.complete));
        Play(9, 4);
        WalkTo(45);
        // The up key puts the character in the lane, where Man.mode reads -6 once the button is
        // pressed.
        Commands.Key(KeyCode.UpArrow, 0.1f);
        Wait(1);
        Button();
        Contact(Stick(0, 1), Stick(0, 2));
        Assert.Equal(-6, Man.mode);
        // x 50 brings the started domino onto the character at x 45.
        Stick(0, 2).transform.localPosition = new Vector3(50, 37, 0);
        Wait(2);
        Assert.Equal("A domino hit you.", Reason);
    }
}
