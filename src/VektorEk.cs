/*
 * Extension that returns a copy of a vector with its Y set to zero.
 */
using UnityEngine;

public static class VektorEk
{
    public static Vector3 WithY0(this Vector3 v)
    {
        v.y = 0f;
        return v;
    }
}
