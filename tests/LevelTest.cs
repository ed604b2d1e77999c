// Helper for the level tests: test levels written with DataUtil.SaveMap (world 9), and playing one.
using System.Collections.Generic;
using MapGm;
using Player;
using UnityEngine;

public abstract class LevelTest : GameTest
{
    protected const string Fail = "GUI Root/PopupContainer/FailPop";
    protected const string Result = "GUI Root/PopupContainer/ResultPop";

    protected static MapInfo Ground(int row, int col) { return new MapInfo(MapInfo.GROUND, row, col); }

    protected static MapInfo Piece(int type, int row, int col) { return new MapInfo(type, row, col); }

    protected static MapInfo Domino(int row, int col, StickControl.StickType type = StickControl.StickType.normal, bool moveNo = false, bool pushNo = false)
    {
        return new MapInfo(MapInfo.DOMINO, row, col) { stickType = type, moveNo = moveNo, pushNo = pushNo };
    }

    // One floor (row 0) from col 0 to lastCol, the entrance at col 0 and the exit at lastCol, and the pieces.
    protected static void Level(string stage, int lastCol, int move, params MapInfo[] pieces)
    {
        var map = new List<MapInfo>();
        for (int c = 0; c <= lastCol; c++) map.Add(Ground(0, c));
        map.Add(Piece(MapInfo.ENTRANCE, 0, 0));
        map.Add(Piece(MapInfo.EXIT, 0, lastCol));
        map.AddRange(pieces);
        DataUtil.SaveMap("9", stage, map, 60, move, 1);
    }

    // The level from its scene's start to the end of the character's entrance.
    protected void Play(int world, int stage)
    {
        DataUtil.SaveSelectedStage(world, stage);
        Open("game2");
        Wait(2.6f);
    }

    protected static ManController Man { get { return Get<ManController>("Character"); } }

    protected static Vector3 ManAt { get { return Obj("Character").transform.localPosition; } }

    protected static _GameManager Gm { get { return Get<_GameManager>("_GM"); } }

    protected static GameObject Stick(int row, int col) { return Obj("StickContainer/domino_" + row + "|" + col); }

    // Walks along the walk lane until the character is at x (within a frame's step) or stops.
    protected static void WalkTo(float x)
    {
        KeyCode key = x > ManAt.x ? KeyCode.RightArrow : KeyCode.LeftArrow;
        Engine.Press(key);
        float before = float.NaN;
        for (int i = 0; i < 1800 && (key == KeyCode.RightArrow ? ManAt.x < x : ManAt.x > x); i++)
        {
            if (i % 60 == 0)
            {
                if (ManAt.x == before) break;
                before = ManAt.x;
            }
            Engine.Step();
        }
        Engine.Release(key);
        Wait(0.5f);
    }

    protected static void Button() { Tap("GUI Root/GameButton"); }

    protected static void Contact(GameObject a, GameObject b) { Engine.Collide(a, b); Wait(0.05f); }

    protected string Reason { get { return Text(Fail + "/Reason"); } }

    // From the walk lane at x: into the domino lane, then the button.
    protected static void Push(float x)
    {
        WalkTo(x);
        Commands.Key(KeyCode.UpArrow, 0.1f);
        Wait(1);
        Button();
        Wait(1);
    }

    protected static void Velocity(GameObject stick, float x)
    {
        stick.rigidbody.velocity = new Vector3(x, 0, 0);
        Wait(0.05f);
    }

    // The complete stick moves and comes to rest.
    protected static void Settle(GameObject stick)
    {
        Velocity(stick, 1);
        Velocity(stick, 0);
    }

    // After a won chain: the dance, then out through the exit at x, then the result.
    protected static void Leave(float exitX)
    {
        Wait(3);
        WalkTo(exitX);
        Commands.Key(KeyCode.UpArrow, 0.1f);
        Wait(5);
    }

    // Floor cols 0-3: a domino at col 1 pushed into the complete stick at col 2, the exit at col 3.
    protected void WinShortLevel(string world, string stage, System.Action beforeExit = null)
    {
        DataUtil.SaveMap(world, stage, new System.Collections.Generic.List<MapGm.MapInfo>
        {
            Ground(0, 0), Ground(0, 1), Ground(0, 2), Ground(0, 3),
            Piece(MapGm.MapInfo.ENTRANCE, 0, 0), Piece(MapGm.MapInfo.EXIT, 0, 3),
            Domino(0, 1), Domino(0, 2, StickControl.StickType.complete),
        }, 60, 0, 0);
        Play(int.Parse(world), int.Parse(stage));
        Push(45);
        Contact(Stick(0, 1), Stick(0, 2));
        Settle(Stick(0, 2));
        beforeExit?.Invoke();
        Leave(189);
    }
}
