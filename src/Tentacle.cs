/*
 * Draws an editor gizmo: a red sphere of the given radius at the object's position and a red ray
 * of the given length along its forward axis.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
public class Tentacle : MonoBehaviour
{
    public float radius = 0.05f, length = 0.2f;

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, radius);
        Gizmos.DrawRay(transform.position, transform.forward * length);
    }
}
