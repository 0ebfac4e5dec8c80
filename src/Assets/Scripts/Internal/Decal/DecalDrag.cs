/*
 * Lets the user drag a decal texture over the door face of the selected kids wardrobe and then
 * places it at one of four fixed alignments. StartDragging sizes the decal, puts it on the left
 * door for the current camera facing and works out the drag limits in minExtents and maxExtents. A
 * button press starts the DoInteraction coroutine, which follows the mouse by raycasting and
 * clamps the decal to those limits. On release, OnMouseBtnPressed snaps the decal to the nearest
 * corner and hands its texture to DecalsManager. The drag, the clamp and the snap all branch on
 * RoomResize's camera facing.
 */
using UnityEngine;
using System.Collections;

public class DecalDrag : MonoBehaviour
{

    /// <summary>
    /// Overlay shown while the decal is being placed; WaitAndReset turns it to face the camera and
    /// shows it, and release hides it.
    /// </summary>
    [SerializeField]
    protected GameObject m_OverLay;
    [SerializeField]
    protected bool m_RestrictYAxis;
    /// <summary>
    /// Cleared by WaitAndReset and set on each press; nothing shown here reads it.
    /// </summary>
    protected bool m_PressedOnce;
    protected ProductBehaviour m_SectionOver;

    /// <summary>
    /// Lowest allowed position, where x holds the horizontal coordinate along the door face (world
    /// x when facing Front, z otherwise) and y holds height.
    /// </summary>
    private Vector2 minExtents;
    private Vector2 maxExtents;

    /// <summary>
    /// Product the decal is dragged over, captured by StartDragging and used again on release to
    /// check its door count.
    /// </summary>
    private KidsWardrobeBehaviour selectedProduct;
    /// <summary>
    /// Only true between a successful StartDragging and the next button release, so presses outside
    /// that window are ignored.
    /// </summary>
    private bool canDrag;
    /// <summary>
    /// If the current selection is not a KidsWardrobeBehaviour it returns before changing anything,
    /// so canDrag and the earlier decal state stay as they were.
    /// </summary>
    public void StartDragging(Texture2D texture)
    {

        if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct is KidsWardrobeBehaviour)
        {
            selectedProduct = (Singleton<InteractionManager>.Instance.CurrentSelectedProduct
                                as KidsWardrobeBehaviour);
        }
        else
            return;
        GetComponent<UnityEngine.UI.RawImage>().texture = texture;
        RectTransform rect = this.transform as RectTransform;

        // The width is fixed and the height follows the texture's aspect; a 200x100 texture gives
        // aspect 2 and a size of (0.4572, 0.2286).
        float aspect = (float)texture.width / texture.height;
        rect.sizeDelta = new Vector2(.4572f, .4572f / aspect);

        // The decal starts at the left door's height; the two horizontal coordinates come from the
        // door or the product body depending on which axis is depth for this view.
        float doorSectionPosY = selectedProduct.LeftDoorObject.transform.position.y;
        float posX = 0f;
        float posZ = 0f;
        bool twoDoor = selectedProduct.Info.TwoDoor;
        // For any facing not handled here, such as a corner view, the position and rotation keep
        // their earlier values, and so do the extents below.
        if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            posX = selectedProduct.LeftDoorObject.transform.position.x;
            posZ = selectedProduct.transform.position.z;
            transform.localEulerAngles = new Vector3(0f, -90f, 0f);
            rect.position = new Vector3(posX, doorSectionPosY, posZ);
        }
        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
        {
            posX = selectedProduct.transform.position.x;
            posZ = selectedProduct.LeftDoorObject.transform.position.z;
            transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            rect.position = new Vector3(posX, doorSectionPosY, posZ);
        }
        else if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            posX = selectedProduct.LeftDoorObject.transform.position.x;
            posZ = selectedProduct.transform.position.z;
            transform.localEulerAngles = new Vector3(0f, 90f, 0f);
            rect.position = new Vector3(posX, doorSectionPosY, posZ);
        }

        if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            // Right and Left views lay the door face along z, so the limits are built from z; the
            // half-width is added or subtracted with opposite signs in the two views.
            minExtents = new Vector2(selectedProduct.LeftDoorObject.transform.position.z - rect.sizeDelta.x / 2f,
                                            doorSectionPosY);
            if (twoDoor)
            {
                maxExtents = new Vector2(selectedProduct.RightDoorObject.transform.position.z + rect.sizeDelta.x / 2f,
                                            (selectedProduct.Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor) - rect.sizeDelta.y);
            }
            else
            {
                // With one door the horizontal range collapses to a single value, so the decal can
                // only move up and down.
                maxExtents = new Vector2(minExtents.x, (selectedProduct.Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor)
                                            - rect.sizeDelta.y);
            }
        }
        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            minExtents = new Vector2(selectedProduct.LeftDoorObject.transform.position.z + rect.sizeDelta.x / 2f,
                                            doorSectionPosY);
            if (twoDoor)
            {
                maxExtents = new Vector2(selectedProduct.RightDoorObject.transform.position.z - rect.sizeDelta.x / 2f,
                                            (selectedProduct.Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor) - rect.sizeDelta.y);
            }
            else
            {
                maxExtents = new Vector2(minExtents.x, (selectedProduct.Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor)
                                            - rect.sizeDelta.y);
            }
        }
        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
        {
            minExtents = new Vector2(selectedProduct.LeftDoorObject.transform.position.x + rect.sizeDelta.x / 2f,
                                            doorSectionPosY);
            if (twoDoor)
            {
                maxExtents = new Vector2(selectedProduct.RightDoorObject.transform.position.x - rect.sizeDelta.x / 2f,
                                            (selectedProduct.Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor) - rect.sizeDelta.y);
            }
            else
            {
                maxExtents = new Vector2(minExtents.x, (selectedProduct.Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor)
                                            - rect.sizeDelta.y);
            }
        }

        // The object is activated before Reset because Unity will not start a coroutine on an
        // inactive GameObject.
        gameObject.SetActive(true);
        Reset();
        canDrag = true;
    }

    /// <summary>
    /// A press starts following the pointer; a release ends the drag, snaps to a corner and places
    /// the decal, so each StartDragging allows only one placement.
    /// </summary>
    public void OnMouseBtnPressed(bool pressed)
    {
        if (!canDrag)
            return;
        if (pressed)
        {
            m_PressedOnce = true;
            StartCoroutine(DoInteraction());
        }
        else
        {
            canDrag = false;
            m_OverLay.SetActive(false);

            bool twoDoor = selectedProduct.Info.TwoDoor;
            // Corners in order: 0 = (min, bottom), 1 = (max, bottom), 2 = (min, top), 3 = (max,
            // top); the coordinate not set here stays zero.
            Vector3[] extents = new Vector3[4];
            extents[2].y = extents[3].y = maxExtents.y;
            extents[0].y = extents[1].y = minExtents.y;
            if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                extents[2].x = extents[0].x = minExtents.x;
                extents[3].x = extents[1].x = maxExtents.x;
            }
            else
            {
                extents[2].z = extents[0].z = minExtents.x;
                extents[3].z = extents[1].z = maxExtents.x;
            }

            float minDist = float.MaxValue;
            int minInd = -1;
            for (int i = 0; i < 4; ++i)
            {
                float dist = Vector3.Distance(transform.position, extents[i]);
                // Because of the <= comparison, a tie goes to the later index.
                if (dist <= minDist)
                {
                    minInd = i;
                    minDist = dist;
                }
            }
            // A single door takes two placements: a nearest index of 1 or 3 drops to 0 or 2,
            // leftInd gets that value and minInd goes one higher. For example, nearest 3 gives
            // placements at alignments 2 and 3.
            if (!twoDoor)
            {
                if (minInd == 1 || minInd == 3)
                    minInd--;
                int leftInd = minInd++;
                DecalsManager.DecalAlignment leftAlign = (DecalsManager.DecalAlignment)leftInd;
                Singleton<DecalsManager>.Instance.PlaceTexture((Texture2D)GetComponent<UnityEngine.UI.RawImage>().mainTexture, leftAlign);
            }

            // With two doors only the nearest corner's alignment is placed; with one door this is
            // the second of the pair.
            DecalsManager.DecalAlignment align = (DecalsManager.DecalAlignment)minInd;
            Singleton<DecalsManager>.Instance.PlaceTexture((Texture2D)GetComponent<UnityEngine.UI.RawImage>().mainTexture, align);
            gameObject.SetActive(false);
        }
    }

    public void OnDrag()
    {

    }

    /// <summary>
    /// Runs WaitAndReset, so the object must be active when this is called.
    /// </summary>
    public void Reset()
    {
        StartCoroutine(WaitAndReset());
    }

    /// <summary>
    /// The loop body runs exactly once: it clears the press flag, turns the overlay square to the
    /// front wall or side wall and shows it, then waits for the end of the frame.
    /// </summary>
    IEnumerator WaitAndReset()
    {
        int i = 0;
        while (i < 1)
        {
            m_PressedOnce = false;
            if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                m_OverLay.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            }
            else
            {
                m_OverLay.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
            }
            m_OverLay.SetActive(true);
            yield return new WaitForEndOfFrame();
            i++;
        }
    }

    /// <summary>
    /// Moves the decal by how far the raycast hit point has moved since the press, added to the
    /// local position saved at the press. It stops when the left button is released or a second
    /// touch appears.
    /// </summary>
    IEnumerator DoInteraction()
    {

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Physics.Raycast(ray, out hit);
        Vector3 initPos = hit.point;
        Vector3 localPos = this.transform.localPosition;
        while (Input.GetMouseButton(0) && Input.touchCount < 2)
        {
            yield return new WaitForEndOfFrame();
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // A frame where the ray hits nothing is skipped, and the decal stays where it was.
            if (!Physics.Raycast(ray, out hit))
                continue;
            Vector3 curPoint = hit.point;
            Vector3 mouseDiff = curPoint - initPos;

            Vector3 newPos = localPos + mouseDiff;
            // The axis pointing into the view is locked to its starting value so the decal stays
            // flat on the door face.
            if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right ||
                Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
            {
                newPos.x = localPos.x;
            }
            else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                newPos.z = localPos.z;
            }
            this.transform.localPosition = newPos;
            // Each facing clamps height to [minExtents.y, maxExtents.y] and the free horizontal
            // axis to the x limits worked out in StartDragging.
            if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
            {
                this.transform.localPosition = new Vector3(this.transform.localPosition.x,
                                                          Mathf.Clamp(this.transform.localPosition.y,
                                                                      minExtents.y, maxExtents.y),
                                                          Mathf.Clamp(this.transform.localPosition.z,
                                                                      maxExtents.x, minExtents.x)
                                                          );
            }
            else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
            {
                this.transform.localPosition = new Vector3(this.transform.localPosition.x,
                                                          Mathf.Clamp(this.transform.localPosition.y,
                                                                      minExtents.y, maxExtents.y),
                                                          Mathf.Clamp(this.transform.localPosition.z,
                                                                      minExtents.x, maxExtents.x)
                                                          );
            }
            else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
            {
                this.transform.localPosition = new Vector3(
                                                            Mathf.Clamp(this.transform.localPosition.x,
                                                                      minExtents.x, maxExtents.x),
                                                            Mathf.Clamp(this.transform.localPosition.y,
                                                                      minExtents.y, maxExtents.y),
                                                            this.transform.localPosition.z
                                                            );
            }
        }

    }
}
