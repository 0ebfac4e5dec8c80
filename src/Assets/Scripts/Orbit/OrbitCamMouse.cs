using UnityEngine;

// Mouse and touch control of the OrbitCam on the same object: dragging with the left button (or one
// finger) turns it around its target and tilts it, by the given degrees per pixel moved.
[RequireComponent(typeof(OrbitCam))]
public class OrbitCamMouse : MonoBehaviour
{
    [SerializeField] protected float m_RotationSpeed = 0.2f;
    [SerializeField] protected float m_TiltSpeed = 0.1f;

    private OrbitCam _cam;
    private bool _dragging;
    private Vector2 _lastPos;

    private void Start()
    {
        _cam = GetComponent<OrbitCam>();
    }

    private void OnDisable()
    {
        _dragging = false;
    }

    private void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
            {
                Turn(touch.deltaPosition);
            }
            _dragging = false;
        }
        else if (Input.touchCount == 0 && Input.GetMouseButton(0))
        {
            Vector2 pos = Input.mousePosition;
            if (_dragging)
            {
                Turn(pos - _lastPos);
            }
            _lastPos = pos;
            _dragging = true;
        }
        else
        {
            _dragging = false;
        }
    }

    private void Turn(Vector2 delta)
    {
        _cam.Turn(delta.x * m_RotationSpeed, -delta.y * m_TiltSpeed);
    }
}
