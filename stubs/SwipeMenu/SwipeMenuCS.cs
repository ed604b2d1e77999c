// Stand-in for the SwipeMenu asset, written from RecordUI's calls: a menu of items one perDegrees
// of turn apart. Dragging turns it, a release carries on at the release speed and slows down, and
// it then settles on the nearest item.
using UnityEngine;

public class SwipeMenuCS : MonoBehaviour
{
    public int curItem;
    public float displayPos;
    int itemCount;
    float perDegrees, position, velocity;
    bool pressed;

    public void Init(int itemCount, int startItem, float perDegrees, float scale, bool loop)
    {
        this.itemCount = itemCount;
        this.perDegrees = perDegrees;
        curItem = startItem;
        position = displayPos = startItem * perDegrees;
        velocity = 0;
        pressed = false;
    }

    public void OnPress() { pressed = true; velocity = 0; }

    public void Move(float degrees)
    {
        position = Mathf.Clamp(position + degrees, -perDegrees / 2, (itemCount - 0.5f) * perDegrees);
    }

    // The speed is in degrees a second.
    public void OnRelease(float speed) { pressed = false; velocity = speed; }

    public void UpdateMenu()
    {
        if (!pressed)
        {
            if (Mathf.Abs(velocity) > 5f)
            {
                Move(velocity * Time.frameTime);
                velocity *= 0.9f;
            }
            else
            {
                velocity = 0;
                float target = Mathf.Clamp(Mathf.Round(position / perDegrees), 0, itemCount - 1) * perDegrees;
                position = Mathf.Abs(target - position) < 0.05f ? target : position + (target - position) * 0.2f;
            }
        }
        displayPos = position;
        curItem = (int)Mathf.Clamp(Mathf.Round(position / perDegrees), 0, itemCount - 1);
    }
}
