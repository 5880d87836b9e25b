/*
 * Spins its object every frame about local axis eksen at hiz degrees per second.
 */
using UnityEngine;
public class Donen:MonoBehaviour{
public Vector3 eksen=Vector3.up;public float hiz=160;
void Update(){transform.Rotate(eksen*hiz*Time.deltaTime,Space.Self);}
}
