/*
 * Feeds invented livestream-style chat lines into one or more world-space panels. The history, the
 * pending queue, the timer and the viewer count are static, so every panel shows the same feed.
 * Ekle appends a line and redraws all panels, Tepki queues reaction lines that go ahead of filler
 * chatter, and only the first registered panel's Update advances the feed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Canlı yayın tarzında uydurma chat akışı
public class Chat:MonoBehaviour{
public static readonly List<Chat> Hepsi=new List<Chat>();
const int SATIR=15;
static readonly List<string> mesajlar=new List<string>();
static readonly List<string> bekleyen=new List<string>();

void Awake(){Hepsi.Add(this);}
void OnDestroy(){Hepsi.Remove(this);}
UnityEngine.UI.Text[] satirlar;
Text izleyici;
static float sonraki;
static int izleyiciSayi;

static readonly string[] Kullanicilar={"muzsever_34","gececi_kanka","dodos_fan","limon_tayfa_1","kafasi_yorgun",
 "iguana_baba","ataricik","cayci_rifki","uykusuz_mert","kolsuz_gamer","patatesci","kick_dedektifi",
 "yarim_ekmek","sabahci","pixelkedi","gol_makinesi","atv_delisi","sessiz_takipci","hopselamlar",
 "bebekpatates","kertenkele42","tostcu_mahmut","sus_yayin_var","dokuzdoksan","lotus_limon","boks_cengiz"};
static readonly string[] Renkler={"#53FC18","#FF6B6B","#FFD93D","#6BCBFF","#C38BFF","#FF9F43","#7CF5C9","#FF7AC6","#B6E35A"};

// İzleyici olaydan etkilenince chate birkaç satır akar
public static void Tepki(params string[] secenekler){int n=Random.Range(2,5);for(int i=0;i<n;i++)bekleyen.Add(Yardim.Sec(secenekler));sonraki=Mathf.Min(sonraki,Time.time+.2f);
Yardim.Cal2D("chat_bildirim",.18f,Random.Range(.95f,1.05f));}

static readonly string[] Genel={"KEKW","OMEGALUL","hop arkadaşlar selamlar","dodoş","W","+1","efsane yayın","chat ne kadar hızlı","selamlar herkese","yayın kaç saat sürcek",
 "ATV'ye binsene","iguana nasıl","sürüngenleri göster","kanka su iç","ASDFGHJKL","LUL","o ne öyle","sabaha kadar mı","tost yapın","kim kazanıyo","Pog","abi kamerayı düzelt",
 "dodoş seni seviyoruz","chat sakin olun","ilk defa izliyorum selam","10 yıllık takipçi burda","oha","bu ev çok güzel","mikrofon açık mı","limon tayfa W",
 "yalanınız bol olsun","ASDFG","YUMURTA VAR","dodoş su iç","Mustafa nerde","iguanayı göster","KATİL KİM"};
public float genislik=2.2f,yukseklik=2.6f;public bool projeksiyon=true;
void Start(){
var cv=new GameObject("chat_canvas");cv.transform.SetParent(transform,false);
var c=cv.AddComponent<Canvas>();c.renderMode=RenderMode.WorldSpace;
var rt=cv.GetComponent<RectTransform>();
float PX=400f;
rt.sizeDelta=new Vector2(genislik*PX,yukseklik*PX);
rt.localScale=Vector3.one/PX;
var f=Oyun.Yazitipi;
Panel(cv.transform,"zemin",new Color(.055f,.063f,.067f,projeksiyon?.82f:1),Vector2.zero,Vector2.one);
var baslik=Panel(cv.transform,"baslik",new Color(.09f,.10f,.11f,.95f),new Vector2(0,.9f),Vector2.one);
Panel(baslik.transform,"yesil",Yardim.Hex("#53FC18"),new Vector2(0,0),new Vector2(1,.05f));
Yazi(baslik.transform,"baslikYazi","CANLI SOHBET",54,Color.white,new Vector2(.06f,.1f),new Vector2(.7f,1),TextAnchor.MiddleLeft,f).fontStyle=FontStyle.Bold;
var canli=Panel(baslik.transform,"canli",Yardim.Hex("#53FC18"),new Vector2(.72f,.30f),new Vector2(.94f,.70f));
izleyici=Yazi(canli.transform,"izleyici","CANLI",40,Color.black,Vector2.zero,Vector2.one,TextAnchor.MiddleCenter,f);izleyici.fontStyle=FontStyle.Bold;satirlar=new Text[SATIR];
for(int i=0;i<SATIR;i++){
 // Rows stack downward below the header band. Row 0 spans 0.804–0.86 of the height and row 14
 // spans 0.02–0.076.
 float y=.86f-(i+1)*.056f;
 var t=Yazi(cv.transform,"satir"+i,"",40,Color.white,new Vector2(.05f,y),new Vector2(.97f,y+.056f),TextAnchor.MiddleLeft,f);
 t.supportRichText=true;t.horizontalOverflow=HorizontalWrapMode.Overflow;satirlar[i]=t;}
// The count is static, so it is seeded only once and later panels keep the running value.
if(izleyiciSayi==0)izleyiciSayi=Random.Range(18000,42000);
// Each new panel adds eight filler lines to the shared history.
for(int i=0;i<8;i++)Ekle(Yardim.Sec(Genel));
}

static GameObject Panel(Transform p,string ad,Color renk,Vector2 a0,Vector2 a1){
var g=new GameObject(ad);g.transform.SetParent(p,false);
g.AddComponent<Image>().color=renk;
var r=g.GetComponent<RectTransform>();
r.anchorMin=a0;r.anchorMax=a1;r.offsetMin=r.offsetMax=Vector2.zero;
return g;}

static Text Yazi(Transform p,string ad,string s,int boy,Color renk,Vector2 a0,Vector2 a1,TextAnchor capa,Font f){
var g=new GameObject(ad);g.transform.SetParent(p,false);
var t=g.AddComponent<Text>();t.text=s;t.fontSize=boy;t.color=renk;t.alignment=capa;t.font=f;
var r=g.GetComponent<RectTransform>();
r.anchorMin=a0;r.anchorMax=a1;r.offsetMin=r.offsetMax=Vector2.zero;
return t;}

public static float HizCarpani=1f;

public static void Ekle(string metin,string kullanici=null){
int k=Random.Range(0,Kullanicilar.Length);
if(kullanici==null)kullanici=Kullanicilar[k];
// The colour comes from the name's hash, so within a run a given name always gets the same colour.
var renk=Renkler[Mathf.Abs(kullanici.GetHashCode())%Renkler.Length];
metin=metin.Replace("🍋","(limon)");
mesajlar.Add($"<color={renk}><b>{kullanici}</b></color>: {metin}");
if(mesajlar.Count>60)mesajlar.RemoveAt(0);
foreach(var c in Hepsi)c.Ciz();
}

void Ciz(){
if(satirlar==null)return;
// Shows the newest 15 lines; when there are fewer, the remaining rows are left blank.
int bas=Mathf.Max(0,mesajlar.Count-SATIR);
for(int i=0;i<SATIR;i++){int m=bas+i;satirlar[i].text=m<mesajlar.Count?mesajlar[m]:"";}
}

void Update(){
// Only one panel drives the timer, so adding more panels does not speed up the feed.
if(Hepsi.Count==0||Hepsi[0]!=this)return;     // aynı anda tek akış
if(Time.time>sonraki){
 // Queued reactions come out every 0.25–0.7 s. Otherwise a filler line arrives every 0.7–2.6 s
 // divided by HizCarpani, so a value of 2 halves the gap.
 if(bekleyen.Count>0){Ekle(bekleyen[0]);bekleyen.RemoveAt(0);sonraki=Time.time+Random.Range(.25f,.7f);}
 else{Ekle(Yardim.Sec(Genel));sonraki=Time.time+Random.Range(.7f,2.6f)/HizCarpani;}
 // izleyici sayısı sürekli dalgalanır
 izleyiciSayi+=Random.Range(-40,60);
 // Each tick shifts the count by −40 to +59 and refreshes the label on every panel.
 foreach(var c in Hepsi)if(c.izleyici!=null)c.izleyici.text="CANLI · "+izleyiciSayi.ToString("N0");}
}
}
