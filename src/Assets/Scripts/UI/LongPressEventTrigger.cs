/*
 * Turns pointer input on a UI element into separate long-press and click events. A press starts a
 * timer that Update checks each frame. Once the hold passes durationThreshold, the long press
 * fires and the click on release is blocked. Dragging beyond a movement limit, or leaving the
 * element, stops the timer. A release within the limit fires a click only if no long press
 * happened.
 */
using System.Linq;

using UnityEngine.Events;
using UnityEngine.EventSystems;

// UIの長押し判定用

public class LongPressEventTrigger : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IDragHandler
{
    [UnityEngine.Tooltip("How long must pointer be down on this object to trigger a long press")]
    public float durationThreshold = 1.0f;

    public UnityEvent onLongPress = new UnityEvent();
    public UnityEvent onClick = new UnityEvent();

    public bool LongPressDisabled = false;
    public bool ClickDisabled = false;
    
    [UnityEngine.SerializeField] protected float 		m_MaxMovementAllowedScreenPctg = 0.02f;

    private bool isPointerDown = false;
    private bool longPressTriggered = false;
    private float timePressStarted;

    protected float 	m_MaxMovementAllowedScreenPixels;

    protected override void Start() {
        // The movement limit is a share of the longer screen side, e.g. 1920x1080 at 0.02 gives
        // 38.4 pixels.
        m_MaxMovementAllowedScreenPixels = UnityEngine.Mathf.Max( UnityEngine.Screen.width, UnityEngine.Screen.height ) * m_MaxMovementAllowedScreenPctg;
		base.Start();
	}

    private void Update() {
        if (isPointerDown && !longPressTriggered) {
            if (UnityEngine.Time.time - timePressStarted > durationThreshold) {
                // The flag is set even when long press is disabled, so a hold past the threshold
                // never ends in a click.
                longPressTriggered = true;
                if (!LongPressDisabled)
                    onLongPress.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        timePressStarted = UnityEngine.Time.time;
        isPointerDown = true;
        longPressTriggered = false;
    }

    public void OnPointerUp(PointerEventData eventData) {
        isPointerDown = false;
		// Movement is measured from where the press began, so a release too far away gives no
		// click.
		if( (eventData.position - eventData.pressPosition).magnitude < m_MaxMovementAllowedScreenPixels )
		{
			if ( !longPressTriggered && !ClickDisabled ) onClick.Invoke();
		}
    }

    public void OnDrag(PointerEventData eventData) {
        // Moving too far stops the long-press timer. The click is still checked separately on
        // release.
        if( (eventData.position - eventData.pressPosition).magnitude > m_MaxMovementAllowedScreenPixels )
		{
	        isPointerDown = false;
		}
    }

    public void OnPointerExit(PointerEventData eventData) {
        isPointerDown = false;
    }
}
