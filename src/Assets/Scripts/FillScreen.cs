/*
 * Scales this object once in Start so its x and z extent match the camera's view and aspect at its
 * local depth; later screen changes are not picked up.
 */
using UnityEngine;

public class FillScreen : MonoBehaviour {

    void Start()
    {
        float height = 0.2f * Mathf.Tan (0.5f * Camera.main.fieldOfView * Mathf.Deg2Rad) * transform.localPosition.z;
        float width = height * Screen.width / Screen.height;
        transform.localScale = new Vector3(width, 1f, height);
    }
}
