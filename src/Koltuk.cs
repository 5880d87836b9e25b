/*
 * Marks a seat or bed spot and holds its animation names, label and hint; `dolu` holds the
 * occupying Karakter, and gizmos draw beds cyan and other spots yellow.
 */
using UnityEngine;

/// <summary>Evde oturulabilen ya da yatılabilen yerlerin işaretleyicisi.</summary>
public class Koltuk : MonoBehaviour
{
    public bool yatak;
    public bool kolGerek = true;
    public string oturAnim = "sit_idle";
    public string yatAnim = "sleep";
    public string ad = "koltuk";
    public string ipucu = "";
    public Ekran ekran;

    public int oyuncuSirasi;
    public Transform sallanan;

    [HideInInspector] public Karakter dolu;

    /// <summary>
    /// Point 0.15 units in front of the marker along its forward axis.
    /// </summary>
    public Vector3 Yaklasma => transform.position + transform.forward * 0.15f;

    void OnDrawGizmos()
    {
        Gizmos.color = yatak ? Color.cyan : Color.yellow;
        Gizmos.DrawWireSphere(transform.position, 0.12f);
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 0.5f);
    }
}
