// Desc: Add mirror on the selected product
using System.Collections;
using UnityEngine;

/// <summary>
/// Drags a mirror preview across a product and commits it on release. Pressing starts
/// DoInteraction, which makes the object follow the pointer along the wall being viewed; releasing
/// hides the preview and its overlay and calls AddMirror on m_SectionOver.
/// </summary>
public class MirrorDrag : MonoBehaviour
{
    [SerializeField] protected GameObject m_OverLay;
    /// <summary>
    /// When set, the drag restores the anchored Y position saved before each move, so the preview
    /// only slides sideways.
    /// </summary>
    [SerializeField] protected bool m_RestrictYAxis;

    //Helper variables
    protected bool m_PressedOnce;
    /// <summary>
    /// Product the preview is sized for. Only OnDrag sets it, so the release branch of
    /// OnMouseBtnPressed relies on OnDrag (run by Reset) having been called first.
    /// </summary>
    protected ProductBehaviour m_SectionOver;

    /**
     * Mouse button hover for dragging mirror on the product
     * @Param - Mouse button hover state
     * */
    public void OnMouseBtnPressed(bool pressed)
    {
        if (pressed)
        {
            Debug.Log("Mouse Down On: " + gameObject.name);
            m_PressedOnce = true;

            StartCoroutine(DoInteraction());
        }
        else
        {
            gameObject.SetActive(false);
            m_OverLay.SetActive(false);

            // For two-door products the door side comes from where the preview sits relative to
            // the product pivot along the wall: smaller z in Left view, smaller x in Front view
            // and larger z in Right view pass true. Example: in Front view with the product at x
            // 2.0 and the preview released at x 1.7, AddMirror(true) is called.
            if (m_SectionOver.Info.TwoDoor)
            {
                if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left) //Left Angle
                {
                    m_SectionOver.AddMirror(transform.position.z < m_SectionOver.transform.position.z);
                }
                else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front) //Front Angle
                {
                    m_SectionOver.AddMirror(transform.position.x < m_SectionOver.transform.position.x);
                }
                else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right) //Right Angle
                {
                    m_SectionOver.AddMirror(transform.position.z > m_SectionOver.transform.position.z);
                }
            }
            else
            {
                m_SectionOver.AddMirror();
            }
        }
    }

    /**
     * Update mirror size according to section over
     **/
    public void OnDrag()
    {
        ProductBehaviour sectionOver = Singleton<MirrorManager>.Instance.FirstSecWOMirror;

        // The preview is resized only when the target changes, and two-door products get half the
        // width. Example: Width 1200, Height 2000 and MmToMtFactor 0.001 give 0.6 by 2.0.
        if (m_SectionOver != sectionOver)
        {
            (transform as RectTransform).sizeDelta = new Vector2(sectionOver.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * (sectionOver.Info.TwoDoor ? 0.5f : 1f),
                    sectionOver.Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor);

            m_SectionOver = sectionOver;
        }
    }

    /**
     * Reset mirror with new position
     **/
    public void Reset()
    {
        StartCoroutine(WaitAndReset());
    }

    /**
     * Update mirror before changing hinge direction
     **/
    private IEnumerator WaitAndReset()
    {
        for (int i = 0; i < 1; i++)
        {
            m_PressedOnce = false;

            // The overlay is left unrotated for the Front wall and turned 90 degrees about Y for
            // the side walls.
            if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                m_OverLay.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            }
            else
            {
                m_OverLay.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
            }
            
            m_OverLay.SetActive(true);

            OnDrag();
            yield return new WaitForEndOfFrame();
        }
    }

    /**
     * Moves the mirror according to raycast hit position on main camera in the scene
     * @Return - Null
     **/
    private IEnumerator DoInteraction()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Physics.Raycast(ray, out hit);
        // The start hit point and start local position are kept, so each frame applies the total
        // pointer offset since the press rather than a per-frame step.
        Vector3 initPos = hit.point;
        Vector3 localPos = transform.localPosition;

        // Dragging ends when the left button is released or a second touch appears.
        while (Input.GetMouseButton(0) && Input.touchCount < 2)
        {
            yield return new WaitForEndOfFrame();

            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Physics.Raycast(ray, out hit);
            Vector3 curPoint = hit.point;
            Vector3 mouseDiff = curPoint - initPos;

            float storedAnchorPosY = (transform as RectTransform).anchoredPosition.y;

            Vector3 newPos = localPos + mouseDiff;

            // The axis perpendicular to the viewed wall keeps its start value, so the preview
            // stays in the wall plane: x is held for Left and Right views, z for Front.
            if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left || Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
            {
                newPos.x = localPos.x;
            }
            else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                newPos.z = localPos.z;
            }

            transform.localPosition = newPos;

            if (m_RestrictYAxis)
            {
                (transform as RectTransform).anchoredPosition = new Vector2((transform as RectTransform).anchoredPosition.x, storedAnchorPosY);
            }
        }
    }
}
