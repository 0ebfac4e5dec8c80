/*
 * Lets the player drag a resize arrow along one axis of the room, but only while ResizeRoom
 * reports resizing and ModuleManager is on the front side. A press that raycasts onto this object
 * starts the drag, records the arrow's offset from the hit point and has ResizeRoom save its
 * current dimensions. While the button is held, the arrow follows the cursor's hit point on its
 * axis each frame and passes that coordinate to UpdateSize. Release calls FixSize.
 */
using UnityEngine;

public class ArrowHandler : MonoBehaviour
{
    [SerializeField]
    private ResizeRoom.Direction m_Direction;

    private float _offsetPosition;
    private bool _isTouched;

    void Start()
    {
        _isTouched = false;
    }

    void Update()
    {
        if (!Singleton<ResizeRoom>.Instance.IsResizing) return;

        if (Singleton<ModuleManager>.Instance.CurrentSide != ConfigurationManager.c_FRONT_SIDE) return;

        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.gameObject == gameObject)
                {
                    _isTouched = true;
                    // Left and right arrows move along x and every other direction along z; the
                    // drag step below uses the same split.
                    if (m_Direction == ResizeRoom.Direction.left || m_Direction == ResizeRoom.Direction.right)
                    {
                        // The offset stops the arrow jumping to the cursor: arrow at x 5 and hit
                        // at 4.8 gives 0.2, so a later hit at 6 places it at 6.2.
                        _offsetPosition = (transform.position - hit.point).x;
                    }
                    else
                    {
                        _offsetPosition = (transform.position - hit.point).z;
                    }

                    Singleton<ResizeRoom>.Instance.SaveCurrentDimensions();
                }
            }
        }
        else if (_isTouched && Input.GetMouseButtonUp(0))
        {
            _isTouched = false;
            Singleton<ResizeRoom>.Instance.FixSize();
        }

        if (_isTouched)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The drag ray accepts any collider under the cursor; when nothing is hit, the arrow
            // and room size stay unchanged that frame.
            if (Physics.Raycast(ray, out hit))
            {
                Vector3 newPosition = transform.position;

                if (m_Direction == ResizeRoom.Direction.left || m_Direction == ResizeRoom.Direction.right)
                {
                    newPosition.x = (_offsetPosition + hit.point.x);
                    Singleton<ResizeRoom>.Instance.UpdateSize(m_Direction, newPosition.x);
                }
                else
                {
                    newPosition.z = (_offsetPosition + hit.point.z);
                    Singleton<ResizeRoom>.Instance.UpdateSize(m_Direction, newPosition.z);
                }

                transform.position = newPosition;
            }
        }
    }
}
