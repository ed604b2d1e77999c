/*
 * Keeps the shared Global.ladderInfo list holding each ladder trigger the Player is inside: this
 * object is added on Player entry if absent and removed on exit.
 */
using UnityEngine;

public class LadderDetect : MonoBehaviour
{
    void Start()
    {
    }
    void Update()
    {
    }
    void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.CompareTag("Player") && !Global.ladderInfo.Contains(transform.gameObject))
        {
            Global.ladderInfo.Add(transform.gameObject);
        }
    }
    void OnTriggerExit(Collider coll)
    {
        if (coll.transform.CompareTag("Player") && Global.ladderInfo.Contains(transform.gameObject))
        {
            Global.ladderInfo.Remove(transform.gameObject);
        }
    }
}
