using UnityEngine;

// Detects a single tap on its object's collider: a press and release (mouse or touch) within
// m_MaxTapTime that moves less than m_MaxPixelsMovementAllowed, and sends "OnSingleTap" to the
// object's components (DoubleTap counts these).
public class SingleTap : MonoBehaviour
{
    [SerializeField]
    protected float m_MaxTapTime = 0.5f;
    [SerializeField]
    private float m_MaxPixelsMovementAllowed = 20;

    private float m_PressTime;
    private Vector2 m_PressPos;

    private void OnMouseDown()
    {
        m_PressTime = Time.time;
        m_PressPos = PointerPosition();
    }

    private void OnMouseUp()
    {
        if ((Time.time - m_PressTime) <= m_MaxTapTime &&
            Vector2.Distance(m_PressPos, PointerPosition()) < m_MaxPixelsMovementAllowed)
        {
            gameObject.SendMessage("OnSingleTap", SendMessageOptions.DontRequireReceiver);
        }
    }

    private Vector2 PointerPosition()
    {
        if (Input.touchCount > 0)
        {
            return Input.touches[0].position;
        }
        return Input.mousePosition;
    }
}
