/*
 * Turns two OnSingleTap messages from the required SingleTap component into an OnDoubleTap message
 * when they come close in both time and screen position.
 */
using UnityEngine;

[RequireComponent(typeof(SingleTap))]
public class DoubleTap : MonoBehaviour
{
    private float m_FirstTapTime;
    private Vector2 m_FirstTapPos;

    [SerializeField]
    protected float m_MaxTimeBetweenTaps = 1f;
    [SerializeField]
    private float m_MaxPixelsMovementAllowed = 20;

    private void OnSingleTap()
    {
        // A tap after the time limit starts a new pair. A tap within it that is farther away than
        // the pixel limit neither fires nor becomes the new first tap.
        if ((Time.time - m_FirstTapTime) > m_MaxTimeBetweenTaps)
        {
            m_FirstTapTime = Time.time;
            m_FirstTapPos = Input.mousePosition;
            if (Input.touchCount > 0)
            {
                m_FirstTapPos = Input.touches[0].position;
            }
        }
        else
        {
            Vector2 secondTapPos = Input.mousePosition;
            if (Input.touchCount > 0)
            {
                secondTapPos = Input.touches[0].position;
            }
            if (Vector2.Distance(m_FirstTapPos, secondTapPos) < m_MaxPixelsMovementAllowed)
            {
                Debug.Log("Double tapped " + name);
                gameObject.SendMessage("OnDoubleTap", SendMessageOptions.DontRequireReceiver);
                // float.MinValue makes the next elapsed time exceed any limit, so the next tap
                // starts a fresh pair.
                m_FirstTapTime = float.MinValue;
            }
        }
    }

}
