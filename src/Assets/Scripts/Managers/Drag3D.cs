/*
 * Update runs the drag one frame at a time. While idle, and unless triggers come from outside, it
 * raycasts a left press onto the object's own collider. DoMouseDownStuff then fixes a plane
 * through the object with normal m_PlaneVector and records where the pointer meets it. Each later
 * frame moves the object from its start by the pointer's travel projected onto the horizontal line
 * in that plane, until the button is released or StopDragging is set. Move places the object at
 * once or through an iTween tween.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Drags a product or module along its wall: a press on its collider (or, with UseExternalTriggers, its UI button
/// through Drag3D_UI) starts the drag, the object follows the pointer on the plane whose normal is PlaneVector,
/// sideways only, and its owner hears OnDragStart, OnDrag and DragDone. Move places it, animated or not.
/// </summary>
public class Drag3D : MonoBehaviour
{
    [SerializeField]
    protected Vector3 m_PlaneVector = Vector3.forward;
    [SerializeField]
    protected float m_MoveAnimTime = 0.3f;

    public UnityEvent m_MoveAnimDone = new UnityEvent();
    public UnityEvent m_MoveAnim = new UnityEvent();

    protected bool _dragEnabled = true;
    protected bool _dragging;
    protected bool _moving;
    protected Plane _dragPlane;
    protected Vector3 _dragStartPoint;
    protected Vector3 _dragStartPos;

    public Vector3 PlaneVector { get { return m_PlaneVector; } set { m_PlaneVector = value; } }
    public bool TranslationDisabled { get; set; }
    public bool UseExternalTriggers { get; set; }
    public bool StopDragging { get; set; }

    public void EnableDrag(bool enable)
    {
        _dragEnabled = enable;
        // Disabling in the middle of a drag does not end it at once. The next Update ends it and
        // still sends DragDone.
        if (!enable && _dragging)
            StopDragging = true;
    }

    void Update()
    {
        // m_MoveAnim fires on every frame while a tween runs, and once more when the tween ends.
        if (_moving)
            m_MoveAnim.Invoke();

        if (!_dragging)
        {
            if (!UseExternalTriggers && _dragEnabled && Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                RaycastHit hit;
                Collider col = GetComponent<Collider>();
                if (col != null && col.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f))
                    DoMouseDownStuff();
            }
            return;
        }

        if (StopDragging || !Input.GetMouseButton(0))
        {
            _dragging = false;
            // StopDragging is cleared here so that a stop requested during this drag cannot end
            // the next one.
            StopDragging = false;
            SendMessage("DragDone", SendMessageOptions.DontRequireReceiver);
            return;
        }

        Vector3 point;
        if (!TranslationDisabled && PointerOnPlane(out point))
        {
            // along is perpendicular to both world up and the plane normal. With normal (0,0,1),
            // along is (1,0,0), so pointer travel of (0.4,0.3,0) moves the object 0.4 along x
            // only. A vertical normal makes the cross product zero, and the object then stays put.
            Vector3 along = Vector3.Cross(Vector3.up, _dragPlane.normal).normalized;
            transform.position = _dragStartPos + along * Vector3.Dot(point - _dragStartPoint, along);
        }
        SendMessage("OnDrag", SendMessageOptions.DontRequireReceiver);
    }

    public void DoMouseDownStuff()
    {
        if (!_dragEnabled || Camera.main == null)
            return;
        _dragPlane = new Plane(m_PlaneVector, transform.position);
        // If the pointer's ray is parallel to the plane or points away from it, no drag starts and
        // no events are sent.
        if (!PointerOnPlane(out _dragStartPoint))
            return;
        _dragStartPos = transform.position;
        _dragging = true;
        StopDragging = false;
        SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
    }

    bool PointerOnPlane(out Vector3 point)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float enter;
        point = Vector3.zero;
        if (!_dragPlane.Raycast(ray, out enter))
            return false;
        point = ray.GetPoint(enter);
        return true;
    }

    public void Move(Vector3 localPos, bool animated)
    {
        if (!animated)
        {
            transform.localPosition = localPos;
            m_MoveAnimDone.Invoke();
            return;
        }
        _moving = true;
        // The oncomplete entry names OnMoveTweenDone, which clears _moving and raises both events
        // when the tween ends.
        iTween.MoveTo(gameObject, iTween.Hash("position", localPos, "islocal", true, "time", m_MoveAnimTime,
                                              "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnMoveTweenDone"));
    }

    void OnMoveTweenDone()
    {
        _moving = false;
        m_MoveAnim.Invoke();
        m_MoveAnimDone.Invoke();
    }
}
