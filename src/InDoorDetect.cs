/*
 * Flags whether a Player-tagged collider is inside this trigger: set on entry, cleared on any
 * Player exit, with no count of overlaps.
 */
using UnityEngine;

public class InDoorDetect : MonoBehaviour
{
    public bool isCharactorDetect;

    void Start()
    {
    }
    void Update()
    {
    }
    void OnTriggerEnter(Collider coll)
    {
        if (coll.transform.CompareTag("Player"))
        {
            isCharactorDetect = true;
        }
    }
    void OnTriggerExit(Collider coll)
    {
        if (coll.transform.CompareTag("Player"))
        {
            isCharactorDetect = false;
        }
    }
}
