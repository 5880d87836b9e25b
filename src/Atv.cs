/*
 * A vehicle that a player can mount and steer, or that an NPC can drive around a loop of
 * waypoints. Bin seats the character, In sets it down beside the vehicle, and Park does In and
 * then asks the rider to decide again. Update turns input or waypoint steering into speed and
 * heading, then uses the speed to drive the wheels, headlight, engine sound and camera distance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class Atv:Etkilesim{
public Karakter surucu;Transform model;float hiz,direksiyon;
AudioSource motor;
public bool Dolu=>surucu!=null;
void Reset(){ipucu="ATV'ye bin";menzil=2.4f;}
Transform[] tekerler=new Transform[4];
void Start(){ipucu="ATV'ye bin";menzil=2.4f;
var tek=new[]{"nc_teker_on_sol","nc_teker_on_sag","nc_teker_arka_sol","nc_teker_arka_sag"};
for(int i=0;i<4;i++){var t=Yardim.Bul(transform,tek[i]);if(t==null)continue;
var r=t.GetComponent<Renderer>();
var p=new GameObject("pivot_"+tek[i]).transform;p.SetParent(t.parent,false);
// Each wheel is reparented under a new pivot at the centre of its mesh bounds, so spinning the
// pivot turns the wheel about its middle.
p.position=r!=null?r.bounds.center:t.position;p.rotation=transform.rotation;
t.SetParent(p,true);tekerler[i]=p;}
motor=Yardim.Dongu(gameObject,"atv_motor",0,30,true);
basPoz=transform.position;basRot=transform.rotation;
{var fGo=new GameObject("far");fGo.transform.SetParent(transform,false);fGo.transform.localPosition=new Vector3(0,.75f,.95f);fGo.transform.localRotation=Quaternion.Euler(12,0,0);far=fGo.AddComponent<Light>();far.type=LightType.Spot;far.spotAngle=70;far.range=18;far.intensity=0;far.color=new Color(1,.93f,.8f);}
// This default loop is used only when none is set: 14 points on an ellipse centred at (8, 0, 4)
// with radii 19 and 18.5, starting at (27, 0, 4).
if(tur.Count==0){for(int i=0;i<14;i++){float a=i/14f*Mathf.PI*2;tur.Add(new Vector3(8+Mathf.Cos(a)*19,0,4+Mathf.Sin(a)*18.5f));}}}
public List<Vector3> tur=new List<Vector3>();
public override bool Uygun(Karakter k)=>surucu==null;
public override void Kullan(Karakter k)=>Bin(k,false);
void Bin(Karakter k,bool oto){
surucu=k;otomatik=oto;binKare=Time.frameCount;k.ajan.enabled=false;k.durum=Durum.Surus;
k.transform.SetParent(transform,true);k.transform.localPosition=new Vector3(0,0,.12f);k.transform.localRotation=Quaternion.identity;
k.Oynat("ride",.2f);Yardim.Cal("koltuk",transform.position,.5f);
Oyun.I?.Olay("atv",k,null);
if(!oto&&k.oyuncu)Gorevler.Tamamla("atv");if(tepsi)tepsi.SetActive(oto&&Random.value<.6f);if(tepsi&&tepsi.activeSelf)k.Konus("Tepsi servisi ATV ile!",3);}
bool otomatik;int turIndex,binKare;float otoBitis;Vector3 basPoz;Quaternion basRot;
public GameObject tepsi;
public void In(){if(surucu==null)return;var s=surucu;surucu=null;otomatik=false;
s.transform.SetParent(Oyun.I.transform.parent,true);
Vector3 yan=transform.position-transform.right*1.1f;
s.transform.rotation=Quaternion.LookRotation(Vector3.ProjectOnPlane(transform.forward,Vector3.up));
s.durum=Durum.Serbest;s.Isinla(yan,s.transform.eulerAngles.y);s.Oynat("idle",.2f);
if(tepsi)tepsi.SetActive(false);}
/// <summary>
/// Refuses when the vehicle is occupied, the character is null or its agent is off. Otherwise the
/// tour starts at the nearest waypoint and aims to end after 25–40 s.
/// </summary>
public bool OtomatikTur(Karakter k){if(surucu!=null||k==null||!k.ajan.enabled)return false;Bin(k,true);turIndex=EnYakinNokta();otoBitis=Time.time+Random.Range(25,40);return true;}
int EnYakinNokta(){int b=0;float bm=1e9f;for(int i=0;i<tur.Count;i++){float d=(tur[i]-transform.position).sqrMagnitude;if(d<bm){bm=d;b=i;}}return b;}
Light far;
void Update(){
float ileri=0,don=0;
// The E press that mounted is not read again as a dismount in the same frame.
if(surucu!=null){
 if(surucu.oyuncu&&!otomatik){var v=Yardim.Yon();ileri=v.y;don=v.x;if(Yardim.Bas(Key.E)&&Time.frameCount>binKare){In();return;}}
 else{otomatik=true;
 Vector3 h=tur[turIndex]-transform.position;h.y=0;
 if(h.magnitude<3f)turIndex=(turIndex+1)%tur.Count;
 // Scales the heading error so that 35° or more gives full lock; for example, 17.5° gives 0.5.
 don=Mathf.Clamp(Vector3.SignedAngle(transform.forward,h,Vector3.up)/35f,-1,1);
 ileri=.75f;
 // Once time is up, the tour ends as soon as the vehicle is within 8 m of where it started. 25 s
 // later it parks wherever it is.
 if(Time.time>otoBitis)if((transform.position-basPoz).magnitude<8f){hiz=0;Park();return;}
 if(Time.time>otoBitis+25f){Park();return;}}
}
// --- Sürüş fiziği: motor eğrisi + fren, duvar çarpışması ---
float motorMax=9f;
// Speed moves toward input × 9 at 6 units/s² under throttle and 4 units/s² when coasting, so full
// throttle from rest reaches 9 in 1.5 s.
hiz=Mathf.MoveTowards(hiz,ileri*motorMax,Time.deltaTime*(Mathf.Abs(ileri)>.1f?6:4));
direksiyon=Mathf.Lerp(direksiyon,don,Time.deltaTime*5);
if(Mathf.Abs(hiz)>.05f){
 transform.Rotate(0,direksiyon*hiz*9*Time.deltaTime,0);
 Vector3 ad=transform.forward*hiz*Time.deltaTime;
 bool engel=false;
 // The sweep skips the vehicle's own colliders, any character, and anything whose top is below
 // 0.25, so floors and low clutter do not block it.
 foreach(var rh in Physics.SphereCastAll(transform.position+Vector3.up*.7f,.45f,ad.normalized,ad.magnitude+.9f,int.MaxValue,QueryTriggerInteraction.Ignore)){
  if(rh.collider.transform.IsChildOf(transform))continue;
  if(rh.collider.GetComponentInParent<Karakter>()!=null)continue;
  if(rh.collider.bounds.max.y<.25f)continue;
  engel=true;break;}
 // On a hit the vehicle stays put this frame and bounces back at 30% of its speed.
 if(engel){hiz*=-.3f;Yardim.Cal("top_vurus",transform.position,.4f,.6f,12);}
 else transform.position+=ad;
 Vector3 p=transform.position;p.y=0;transform.position=p;}
// tekerlekler: mesh pivota göre döner
for(int i=0;i<4;i++)if(tekerler[i])tekerler[i].Rotate(transform.right,hiz*Time.deltaTime*190,Space.World);
if(far)far.intensity=Mathf.MoveTowards(far.intensity,surucu!=null?6:0,Time.deltaTime*10);
float g=surucu!=null?.55f:0;
motor.volume=Mathf.MoveTowards(motor.volume,g,Time.deltaTime);
// Pitch eases from 0.7 at rest toward 1.8 at the top speed of 9.
motorPerde=Mathf.Lerp(motorPerde,0.7f+Mathf.Abs(hiz)/motorMax*1.1f,Time.deltaTime*3f);
motor.pitch=motorPerde;
if(surucu!=null&&surucu.oyuncu&&Kamera.Ana!=null)Kamera.Ana.mesafe=Mathf.Max(Kamera.Ana.mesafe,4.5f);
}
float motorPerde=.6f;
/// <summary>
/// The driver is captured before In clears surucu, so it can still be told to choose its next
/// action.
/// </summary>
void Park(){var s=surucu;In();if(s!=null)s.KararVer();}
}
