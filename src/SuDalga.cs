/*
 * Bobs the object up and down by at most 0.004 units around its starting local position.
 */
using UnityEngine;

public class SuDalga : MonoBehaviour
{
    private Vector3 bas;
    private void Start() { bas = transform.localPosition; }
    private void Update()
    {
        transform.localPosition = bas + new Vector3(0f, Mathf.Sin(Time.time * 0.9f) * 0.004f, 0f);
    }
}
