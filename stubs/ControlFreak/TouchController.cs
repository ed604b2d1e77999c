// Stand-in for the Control Freak touch controls, written from the game's calls. There is no touch
// screen: the player's `stick` and `swipe` commands (or a test) hold the stick and drag the zone.
using UnityEngine;

public enum TouchCoordSys { Screen }

public class TouchController : MonoBehaviour
{
    public enum LayoutAnchor { BottomLeft, TopLeft }

    public class LayoutBox
    {
        public Rect normalized;

        public LayoutBox(string name, float x, float y, float width, float height, LayoutAnchor anchor)
        {
            normalized = new Rect(x, y, width, height);
        }
    }

    public TouchStick[] sticks = { new TouchStick() };
    public TouchZone[] touchZones = { new TouchZone() };
    public LayoutBox[] layoutBoxes = new LayoutBox[16];

    public TouchController()
    {
        for (int i = 0; i < layoutBoxes.Length; i++)
            layoutBoxes[i] = new LayoutBox("Box" + i, (i % 2) * 0.5f, 0.5f, 0.5f, 0.5f, LayoutAnchor.BottomLeft);
    }

    public void InitController() { SetLayoutDirtyFlag(); }

    public TouchStick GetStick(int id) { return sticks[id]; }

    public TouchZone GetZone(int id) { return touchZones[id]; }

    // Places each stick in its layout box (the stick is a square a fifth of the screen high).
    public void SetLayoutDirtyFlag()
    {
        foreach (var stick in sticks)
        {
            Rect box = layoutBoxes[stick.layoutBoxId].normalized;
            float size = Screen.height / 5f;
            stick.baseRect = new Rect((box.x + box.width / 2) * Screen.width - size / 2,
                (box.y + box.height / 2) * Screen.height - size / 2, size, size);
        }
    }
}

public class TouchStick
{
    public bool codeCustomLayout;
    public int layoutBoxId = 6;
    internal Rect baseRect;
    bool enabled = true;
    float angle, tilt;

    // The player's input: 0 = up, 90 = right, 180 = down, -90 = left.
    public void Hold(float angle) { this.angle = angle; tilt = 1; }
    public void Release() { tilt = 0; }

    public float GetAngle() { return angle; }
    public float GetTilt() { return enabled ? tilt : 0; }
    public void Disable(bool resetState) { enabled = false; if (resetState) tilt = 0; }
    public void Enable(bool resetState) { enabled = true; }
    public void DisableGUI() { }
    public void EnableGUI() { }
    public Rect GetBaseDisplayRect(bool applyClipping) { return baseRect; }
}

public class TouchZone
{
    bool pressed, dragged;
    int pressFrame = -1, dragStartFrame = -1, dragFrame = -1, releaseFrame = -1;
    Vector2 delta, releaseVelocity;

    // The player's input, given before the frame it belongs to.
    public void Press() { pressed = true; dragged = false; pressFrame = Engine.frameCount + 1; }

    public void Drag(Vector2 d)
    {
        if (!dragged) dragStartFrame = Engine.frameCount + 1;
        dragged = true;
        delta = d;
        dragFrame = Engine.frameCount + 1;
    }

    public void Release(Vector2 velocity)
    {
        pressed = false;
        releaseVelocity = velocity;
        releaseFrame = Engine.frameCount + 1;
    }

    public bool JustUniPressed() { return pressFrame == Engine.frameCount; }
    public bool UniDragged() { return pressed && dragged; }
    public bool JustUniDragged() { return dragStartFrame == Engine.frameCount; }
    public bool JustUniReleased() { return releaseFrame == Engine.frameCount; }
    public bool JustTapped() { return JustUniReleased() && !dragged; }
    public Vector2 GetUniDragDelta(TouchCoordSys coords) { return dragFrame == Engine.frameCount ? delta : Vector2.zero; }
    public Vector2 GetReleasedUniDragVel() { return releaseVelocity; }
}
