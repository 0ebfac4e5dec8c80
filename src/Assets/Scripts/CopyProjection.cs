/*
 * Gives this camera the projection matrix of its parent's camera before each cull.
 */
using UnityEngine;

public class CopyProjection : MonoBehaviour
{
    void OnPreCull()
    {
        GetComponent<Camera>().projectionMatrix = transform.parent.GetComponent<Camera>().projectionMatrix;
    }
}
