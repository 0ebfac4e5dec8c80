using UnityEngine;

// Detects a single tap on its object's collider: a press and release (mouse or touch) within
// m_MaxTapTime that moves less than m_MaxPixelsMovementAllowed, and sends "OnSingleTap" to the
// object's components (DoubleTap counts these).
public class SingleTap : MonoBehaviour
{
    [SerializeField]
    protected float m_MaxTapTime = 0.5f;
    [SerializeField]
    protected float m_MaxPixelsMovementAllowed = 20;

    protected float _pressTime;
    protected Vector2 _pressPos;

    private void OnMouseDown()
    {
        _pressTime = Time.time;
        _pressPos = PointerPosition();
    }

    private void OnMouseUp()
    {
        if ((Time.time - _pressTime) <= m_MaxTapTime &&
            Vector2.Distance(_pressPos, PointerPosition()) < m_MaxPixelsMovementAllowed)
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
