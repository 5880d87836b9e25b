/*
 * Flickers the attached Light around its starting intensity with two Perlin noise bands, scaled by
 * the game's light ratio.
 */
using UnityEngine;
public class AtesIsigi:MonoBehaviour{
Light l;float taban,tohum;
void Start(){l=GetComponent<Light>();taban=l.intensity;tohum=Random.value*10;}
void LateUpdate(){if(l==null)return;
float o=Mathf.PerlinNoise(Time.time*7f,tohum)*.6f+Mathf.PerlinNoise(Time.time*19f,tohum+3)*.25f;
l.intensity=taban*(.65f+o)*((Oyun.I!=null)?Oyun.I.IsikOrani:1);}
}
