/*
 * Flies a pellet at 60 units/s and raycasts each step before moving, so a fast step does not skip
 * past a collider. A hit scores a Hedef; otherwise the pellet drops and expires after 1.5 s.
 */
using UnityEngine;
public class BB:MonoBehaviour{public Vector3 yon;float omur=1.5f;public Karakter atan;
void Update(){float m=60f*Time.deltaTime;
if(Physics.Raycast(transform.position,yon,out var h,m,int.MaxValue,QueryTriggerInteraction.Ignore)){
 var hd=h.collider.GetComponentInParent<Hedef>();if(hd!=null)hd.Vur(h.point,atan);
 else if(atan!=null&&atan.oyuncu&&Random.value<.3f)Oyun.I?.Olay("iskaladi",atan,null);
 Destroy(gameObject);}
else{transform.position+=yon*m;yon+=Vector3.down*.15f*Time.deltaTime;if((omur-=Time.deltaTime)<0)Destroy(gameObject);}}
}
