/*
 * Drives the character carrying dominoes. Picking one up enters move mode and shows the remaining
 * move count, and putting it down on another tile turns it back into a live domino. Running out of
 * moves fails the stage, and moveNo and pushNo dominoes refuse to be carried or pushed. A domino
 * carried off a ledge drops, then either takes its place on the ground it touches or is lost.
 */
using UnityEngine;
using Player;
using Xunit;

public class CarryTests : LevelTest
{
    [Fact]
    public void CarriesADominoToAnEmptyTile()
    {
        Play(1, 2);
        WalkTo(315);
        Button();
        Wait(1);
        Assert.True(Man.isMoveMode);
        // The label reads 1 while the domino is held, and the button switches to its put-down
        // sprite.
        Assert.Equal("1", Text("GUI Root/MoveLabel"));
        Assert.Equal("pickdown_btn", Get<UISprite>("GUI Root/GameButton").spriteName);

        WalkTo(189);
        Button();
        Wait(1);
        Assert.False(Man.isMoveMode);
        GameObject placed = Stick(0, 3);
        // Columns are 63 apart, so x 189 is col 3: the domino picked up at col 5 (x 315) is now
        // named as Stick(0, 3).
        Assert.Equal(189, placed.transform.localPosition.x);
        Assert.NotNull(placed.GetComponent<StickControl>());
        // The picked-up domino no longer exists under its old row|col name.
        Assert.Null(Commands.Find("StickContainer/domino_0|5"));
        Assert.True(Global.landGround.GetComponentInChildren<GroundDetect>().isDomino);
    }

    [Fact]
    public void PickingUpWithNoMoveLeftKills()
    {
        Play(1, 2);
        WalkTo(315);
        Button();
        Wait(1);
        Button();
        Wait(1);
        Button();
        Wait(1);
        Button();
        Wait(1);
        // Two pick-up and put-down rounds at x 315 bring the counter to 0, so the fifth press
        // tries a third pick-up.
        Assert.Equal("0", Text("GUI Root/MoveLabel"));
        Button();
        Wait(2);
        Assert.True(Active(Fail));
        Assert.Equal("You have no moves left.", Reason);
    }

    [Fact]
    public void MoveNoAndPushNoDominoesRefuse()
    {
        // A floor of cols 0-5 with a moveNo domino at col 2 and a pushNo domino at col 4.
        Level("2", 5, 0, Domino(0, 2, moveNo: true), Domino(0, 4, pushNo: true));
        Play(9, 2);
        // x 126 is col 2, the moveNo domino, so the press only plays the refusal animation.
        WalkTo(126);
        Button();
        Wait(0.5f);
        Assert.False(Man.isMoveMode);
        Assert.True(Obj("Character").animation.IsPlaying("no2"));

        // x 235 is just left of the pushNo domino at col 4 (x 252), which stays unstarted.
        Push(235);
        Assert.False(Gm.isPush);
        Assert.False(Stick(0, 4).GetComponent<StickControl>().isStarted);
    }

    // Row 3 cols 0-3 over row 0 cols 4-5: walking off col 3 with a domino drops it.
    void Ledge()
    {
        DataUtil.SaveMap("9", "3", new System.Collections.Generic.List<MapGm.MapInfo>
        {
            Ground(3, 0), Ground(3, 1), Ground(3, 2), Ground(3, 3), Ground(0, 4), Ground(0, 5),
            Piece(MapGm.MapInfo.ENTRANCE, 3, 0), Piece(MapGm.MapInfo.EXIT, 0, 5), Domino(3, 1),
        }, 60, 0, 0);
        Play(9, 3);
        WalkTo(63);
        Button();
        Wait(1);
        WalkTo(240);
        Wait(1);
    }

    [Fact]
    public void ADroppedDominoTakesItsPlaceWhereItLands()
    {
        Ledge();
        Assert.False(Man.isMoveMode);
        Assert.Equal(5, ManAt.y, 1);
        GameObject dropped = Stick(3, 3);
        // The dropped domino keeps its row 3 col 3 name until it lands, but now sits at x 252, the
        // col 4 position.
        Assert.Equal(252, dropped.transform.localPosition.x);

        // Touching the row 0 col 4 ground re-creates the domino there as Stick(0, 4) with a
        // StickControl.
        Contact(dropped, Obj("GroundContainer/ground_0|4"));
        Wait(0.1f);
        GameObject placed = Stick(0, 4);
        Assert.NotNull(placed.GetComponent<StickControl>());
        Assert.Null(Commands.Find("StickContainer/domino_3|3"));
    }

    [Fact]
    public void ADroppedDominoThatMissesTheGroundIsLost()
    {
        Ledge();
        // Touching the character instead of ground leaves the dropped domino without a
        // StickControl, and no clone is made.
        Contact(Stick(3, 3), Obj("Character"));
        Wait(0.1f);
        Assert.Null(Stick(3, 3).GetComponent<StickControl>());
        Assert.Empty(Obj("CloneContainer").GetComponentsInChildren<StickControl>());
    }
}
