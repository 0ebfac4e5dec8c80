/*
 * Raises the serialized bgTapped event when this object's BoxCollider is clicked with the mouse or
 * a single touch.
 */
using UnityEngine;
using UnityEngine.Events;

public class BgTapper : MonoBehaviour {

    [SerializeField]
    protected UnityEvent bgTapped;

    private BoxCollider col;

    // Use this for initialization
    void Start()
    {
        col = GetComponent<BoxCollider>();
    }

    protected virtual void OnMouseDown()
    {
        // Touches with two or more fingers are ignored, so pinches don't count as taps.
        if (Input.touchCount > 1)
        {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // Only this object's own collider is tested, up to 100 units from the camera.
        if (col.Raycast(ray, out hit, 100f))
        {
            bgTapped.Invoke();
        }
    }
}
