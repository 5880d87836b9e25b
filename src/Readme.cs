/*
 * Holds serialized readme asset data: dark, light and common style sheets, an icon, a title, a
 * loadedLayout flag and sections of heading, text and link; also declares the Durum character
 * states.
 */
using System;
using UnityEngine;
using UnityEngine.UIElements;

public class Readme : ScriptableObject
{
    public StyleSheet commonStyle;
    public StyleSheet darkStyle;
    public StyleSheet lightStyle;
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    [Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
public enum Durum
{
    Serbest, KoltugaGidiyor, Oturuyor, Yatiyor, Emote, Surus, Nisan, AktiviteyeGidiyor, Aktivite
}
