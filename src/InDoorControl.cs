/*
 * Slides door1 vertically between its starting height (down) and 0.2 above it (up), both captured
 * in Start; isOpen picks which height the door eases toward.
 */
using UnityEngine;

public class InDoorControl : MonoBehaviour
{
    public GameObject door1;

    public bool isOpen;

    public float up;
    public float down;

    void Start()
    {
        up = door1.transform.position.y + 0.2f;
        down = door1.transform.position.y;
    }

    void Update()
    {
        if (isOpen)
        {
            // Each frame covers a deltaTime*3 share of the remaining gap, so the door slows as it
            // nears the target.
            door1.transform.position = Vector3.Lerp(door1.transform.position, new Vector3(door1.transform.position.x, up, door1.transform.position.z), Time.deltaTime * 3);
        }
        else
        {
            door1.transform.position = Vector3.Lerp(door1.transform.position, new Vector3(door1.transform.position.x, down, door1.transform.position.z), Time.deltaTime * 3);
        }
    }
}
