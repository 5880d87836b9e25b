/*
 * Marks a spot that one character at a time can occupy to do an activity, and scores how appealing
 * it is to each character. A caller chooses a spot by Agirlik, calls Basla to claim it and calls
 * Bitir to release it. kullanan is the occupancy state that Bos, Agirlik and Update all read.
 * While the spot is occupied, Update can wobble a transform, play tick sounds and, when atis is
 * set, fire at random Hedef objects.
 */
using UnityEngine;
public class Aktivite:MonoBehaviour{
public string ad="iş",ipucu="yap",anim="idle",ses,baslangicSesi;public float sureMin=8,sureMax=16,sesSiddet=.4f,agirlik=1;
public string[] sozler;public string olay;[HideInInspector]public Karakter kullanan;[HideInInspector]public float sonKullanim=-999;
public string[] kimler;
public string elde;public GameObject goster;public Transform dondur;public string tikSesi;public float tikAralik=1.5f;private float sonrakiTik;
public bool Bos=>kullanan==null;
/// <summary>
/// An occupied spot scores 0, and a spot used in the last 25 s scores 5% of agirlik. Otherwise a
/// non-empty kimler list multiplies the weight by 4 for a listed kimlik and by 0.25 for anyone
/// else, so agirlik 1 gives 4 or 0.25.
/// </summary>
public float Agirlik(Karakter k){if(!Bos)return 0;if(Time.time-sonKullanim<25f)return .05f*agirlik;float a=agirlik;if(kimler!=null&&kimler.Length>0){bool b=System.Array.IndexOf(kimler,k.kimlik)>=0;a*=b?4:.25f;}return a;}
/// <summary>
/// The looping source is created on first use and reused after that, and it plays only if a clip
/// was found.
/// </summary>
public void Basla(Karakter k){kullanan=k;sonKullanim=Time.time;if(!string.IsNullOrEmpty(ses)){if(dongu==null)dongu=Yardim.Dongu(gameObject,ses,sesSiddet);if(dongu.clip!=null)dongu.Play();}if(!string.IsNullOrEmpty(baslangicSesi))Yardim.Cal(baslangicSesi,transform.position+Vector3.up,.6f,1,12);
if(goster)goster.SetActive(true);if(sozler!=null&&sozler.Length>0)k.Konus(Yardim.Sec(sozler),3f);if(!string.IsNullOrEmpty(olay))Oyun.I?.Olay(olay,k,null);
if(ad=="elektrik tamiri"&&k.oyuncu)Yonetmen.I?.OyuncuElektrik(k);
if(k.oyuncu&&ad=="çay demleme")Gorevler.Tamamla("cay");
if(k.oyuncu&&ad=="dart")Gorevler.Tamamla("dart");}
public void Bitir(){kullanan=null;if(dongu!=null)dongu.Stop();if(goster)goster.SetActive(false);}
void Update(){if(dondur!=null&&kullanan!=null)dondur.Rotate(0,0,Mathf.Sin(Time.time*9)*300*Time.deltaTime,Space.Self);
if(!string.IsNullOrEmpty(tikSesi)&&kullanan!=null&&kullanan.durum==Durum.Aktivite&&Time.time>sonrakiTik){sonrakiTik=Time.time+tikAralik*Random.Range(.7f,1.3f);Yardim.Cal(tikSesi,transform.position+transform.forward*1.2f+Vector3.up,.45f,Random.Range(.9f,1.1f),14);}
if(atis&&kullanan!=null&&kullanan.durum==Durum.Aktivite&&Time.time>sonrakiAtis){sonrakiAtis=Time.time+Random.Range(.9f,2.2f);var hedefler=FindObjectsByType<Hedef>(FindObjectsSortMode.None);if(hedefler.Length>0){var h=hedefler[Random.Range(0,hedefler.Length)];Vector3 coz=kullanan.transform.position+Vector3.up*1.4f+kullanan.transform.forward*.5f;Vector3 hed=h.transform.position+Vector3.up*1.15f+Random.insideUnitSphere*.35f;Hedef.Ates(coz,hed-coz,kullanan);}}}
public bool atis;private float sonrakiAtis;private AudioSource dongu;
void OnDrawGizmos(){Gizmos.color=Color.green;Gizmos.DrawWireCube(transform.position+Vector3.up*.05f,new Vector3(.3f,.1f,.3f));Gizmos.DrawLine(transform.position,transform.position+transform.forward*.6f);}
}
