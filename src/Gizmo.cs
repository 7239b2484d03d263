/*
 * Shows a marker icon in the editor; the component destroys itself once play starts.
 */
using UnityEngine;

public class Gizmo : MonoBehaviour
{

    void Awake()
    {
        if (Application.isPlaying)
        {
            Destroy(this);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "PreciseMarker");
    }
}
