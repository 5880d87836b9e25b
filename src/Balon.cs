/*
 * A speech bubble anchored to a character's head. Olustur registers it in Hepsi, Goster sets its
 * text and lifetime, and Ciz draws it through a given camera. The static stil must be assigned
 * before Ciz runs.
 */
using System.Collections.Generic;
using UnityEngine;

// Dünyaya bağlı konuşma balonu, OnGUI'de çizilir
public class Balon{
public static readonly List<Balon> Hepsi=new List<Balon>();
public Karakter sahip;
public static GUIStyle stil;
string yazi;float bitis;
float baslangic;bool uyku;
public static Balon Olustur(Karakter k){var b=new Balon{sahip=k};Hepsi.Add(b);return b;}
public void Goster(string s,float sure,bool zzz=false){yazi=s;baslangic=Time.time;bitis=Time.time+sure;uyku=zzz;}
public void Ciz(Camera kam){
if(string.IsNullOrEmpty(yazi)||Time.time>bitis||sahip==null)return;
Vector3 tepe=sahip.Kafa.position+Vector3.up*0.45f;
// Skips bubbles that are behind the camera, closer than 0.3, or farther than 16 units.
Vector3 e=kam.WorldToScreenPoint(tepe);if(e.z<0.3f||e.z>16f)return;
float yas=Time.time-baslangic,kal=bitis-Time.time;
float gorun=Mathf.Clamp01(yas*6f)*Mathf.Clamp01(kal*3f);
// Scale runs from 1.15 at depth 2 to 0.75 at depth 12, multiplied by screen height over 1080.
float kat=Mathf.Lerp(1.15f,0.75f,Mathf.InverseLerp(2,12,e.z))*Screen.height/1080f;
stil.fontSize=Mathf.RoundToInt(26*kat);
var icerik=new GUIContent(yazi);var boyut=stil.CalcSize(icerik)+new Vector2(28,14)*kat;
// Sleep bubbles drift up 18 px/s. Other bubbles start 10 px low and rise into place over the first
// 1/6 s.
float fs=uyku?yas*18:(1f-Mathf.Clamp01(yas*6f))*-10f;
var r=new Rect(e.x-boyut.x/2,Screen.height-e.y-boyut.y-fs,boyut.x,boyut.y);
var eski=GUI.color;
GUI.color=new Color(0,0,0,.18f*gorun);GUI.DrawTexture(new Rect(r.x+3,r.y+4,r.width,r.height),Oyun.Yuvarlak,ScaleMode.StretchToFill,true,0,GUI.color,0,14*kat);
GUI.color=new Color(1,1,1,.96f*gorun);
GUI.DrawTexture(r,Oyun.Yuvarlak,ScaleMode.StretchToFill,true,0,GUI.color,0,14*kat);
GUI.DrawTexture(new Rect(e.x-6*kat,r.yMax-2,12*kat,10*kat),Oyun.Ucgen);
stil.normal.textColor=new Color(.12f,.12f,.14f,gorun);
GUI.Label(r,icerik,stil);GUI.color=eski;}
}
