/*
 * Interaction that toggles whether the character holds a weapon, and posts aiming and firing
 * instructions when it is picked up.
 */
using UnityEngine;
public class AirsoftRafi:Etkilesim{
void Start(){ipucu="airsoft tüfeğini al";menzil=2.2f;}
public override void Kullan(Karakter k){if(k.silahli){k.SilahBirak();k.Konus("Yerine koydum",1.5f);}else{k.SilahAl();k.Konus("Hedeflere bakalım",2f);Oyun.I?.Bildir("Sağ tık nişan, sol tık ateş. Hedefler bahçenin ucunda.",5);}}
}
