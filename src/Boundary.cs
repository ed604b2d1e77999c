/*
 * Holds a serializable 2D rectangle as min and max corners, both zero by default.
 */
using UnityEngine;

[System.Serializable]
public class Boundary
{
    public Vector2 min = Vector2.zero;     // 최소좌표
    public Vector2 max = Vector2.zero;      // 최댓값
}
