// Desc: Manage mirror adding on the product
using System;
using UnityEngine;

/// <summary>
/// Places the draggable mirror preview over the selected wardrobe, sized and rotated for the
/// current camera facing, then activates it so MirrorDrag can take over. FixMirror commits whatever
/// preview is showing.
/// </summary>
public class MirrorManager : Singleton<MirrorManager>
{
    /// <summary>
    /// Object carrying a RectTransform and a MirrorDrag; its active state is what MirrorActive
    /// reports.
    /// </summary>
    [SerializeField] protected GameObject m_DraggableMirror;

    //Helper variables
    protected ProductBehaviour firstSecWOMirror; //First section without any mirror

    /**
	 * Getter reference for first game product without mirror
	 **/
    public ProductBehaviour FirstSecWOMirror
    {
        // MirrorDrag.OnDrag reads this to size the preview, so AddMirror must set it before the
        // preview is reset.
        get
        {
            return firstSecWOMirror;
        }
    }

    /**
	 * Getter for mirror active state
	 **/
    public bool MirrorActive
    {
        get
        {
            return m_DraggableMirror.activeSelf;
        }
    }

    /**
     * Add mirror on the product
     * */
    public void AddMirror()
    {
        // While a preview is already showing, repeated calls leave its position and target
        // unchanged.
        if (MirrorActive)
        {
            return;
        }

        // Each known facing replaces the full wardrobe list with the wardrobes placed on that
        // wall, sorted along it: ascending z for Left, ascending x for Front, descending z for
        // Right. Any other facing keeps the unfiltered, unsorted list.
        ProductBehaviour[] productList = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe); //Get all wardrobes in the scene
        if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            productList = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left);
            System.Array.Sort(productList, delegate (ProductBehaviour x, ProductBehaviour y) { return x.transform.localPosition.z.CompareTo(y.transform.localPosition.z); });
        }
        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
        {
            productList = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front);
            System.Array.Sort(productList, delegate (ProductBehaviour x, ProductBehaviour y) { return x.transform.localPosition.x.CompareTo(y.transform.localPosition.x); });
        }
        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            productList = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right);
            System.Array.Sort(productList, delegate (ProductBehaviour x, ProductBehaviour y) { return y.transform.localPosition.z.CompareTo(x.transform.localPosition.z); });
        }

        // With no wardrobe on the viewed wall the user is told and nothing else changes, even when
        // a product is selected.
        if (productList.Length < 1)
        {
            Debug.LogWarning("Add a wardrobe first to add mirror");
            Singleton<DlgManager>.Instance.ShowMessage("Adding Mirror", "Add a wardrobe first to add mirror");
            return;
        }

        for (int i = productList.Length - 1; i >= 0; i--)
        {
            ProductBehaviour product = productList[i];

            if (product.NumMirrors < 1 || (product.Info.TwoDoor && product.NumMirrors < 2))						//product does not have any mirrors or can have one more mirror
            {
                firstSecWOMirror = product;
                break;
            }
        }

        // The target is the current selection; a null selection falls through to the warning
        // branch below, which hides the preview.
        firstSecWOMirror = Singleton<InteractionManager>.Instance.CurrentSelectedProduct; //Get selected product without mirror

        if (firstSecWOMirror != null)
        {
            Debug.Log("First wardrobe without mirror: " + firstSecWOMirror);

            Singleton<ProductManager>.Instance.ShowAllInteriors(false);

            // Only swinging doors use the draggable preview; every other door style is handled in
            // the else branch.
            if (firstSecWOMirror.Info.DoorStyle == ProductInfo.DoorType.Swinging)
            {
                if (firstSecWOMirror.Info.TwoDoor)
                {
                    // A two-door preview covers one door, half the width by the full height.
                    // Example: Width 1600, Height 2200 and MmToMtFactor 0.001 give 0.8 by 2.2.
                    Vector2 mirrorEntireSectionSize = new Vector2(firstSecWOMirror.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.5f, firstSecWOMirror.Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor);
                    //Single mirror is available but requested to add 2nd mirror on another door
                    if (firstSecWOMirror.HasRightMirror)
                    {
                        (m_DraggableMirror.transform as RectTransform).sizeDelta = mirrorEntireSectionSize;

                        // When the product already HasRightMirror, the preview is centred on the
                        // other door, a quarter of the width from the pivot: z minus W/4 in Left
                        // view, x minus W/4 in Front view, z plus W/4 in Right view. It is also
                        // shifted by the full depth along the axis perpendicular to the wall (x
                        // plus, z minus, x minus) and turned -89, 0 or 89 degrees about Y.
                        // Example: Width 1200 with factor 0.001 gives a 0.3 offset.
                        if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left) //Left Angle
                        {
                            m_DraggableMirror.transform.localEulerAngles = new Vector3(0f, -89f, 0f);
                            Vector3 mirrorEntirePos = new Vector3(firstSecWOMirror.transform.position.x + firstSecWOMirror.Info.Depth
                                * Singleton<ConfigManager>.Instance.MmToMtFactor, firstSecWOMirror.transform.position.y,
                                firstSecWOMirror.transform.position.z - firstSecWOMirror.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.25f);
                            m_DraggableMirror.transform.position = mirrorEntirePos;
                        }
                        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)//Front Angle
                        {
                            m_DraggableMirror.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                            Vector3 mirrorEntirePos = new Vector3(firstSecWOMirror.transform.position.x - firstSecWOMirror.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.25f,
                                firstSecWOMirror.transform.position.y, firstSecWOMirror.transform.position.z - firstSecWOMirror.Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor);
                            m_DraggableMirror.transform.position = mirrorEntirePos;
                        }
                        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right) //Right Angle
                        {
                            m_DraggableMirror.transform.localEulerAngles = new Vector3(0f, 89f, 0f);
                            Vector3 mirrorEntirePos = new Vector3(firstSecWOMirror.transform.position.x - firstSecWOMirror.Info.Depth
                                * Singleton<ConfigManager>.Instance.MmToMtFactor, firstSecWOMirror.transform.position.y,
                                firstSecWOMirror.transform.position.z + firstSecWOMirror.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.25f);
                            m_DraggableMirror.transform.position = mirrorEntirePos;
                        }
                    }
                    else
                    {
                        (m_DraggableMirror.transform as RectTransform).sizeDelta = mirrorEntireSectionSize;

                        // Without a right mirror the quarter-width offset takes the opposite sign
                        // in each view (z plus, x plus, z minus), while the depth offset and
                        // rotation match the branch above.
                        if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left) //Left Angle
                        {
                            m_DraggableMirror.transform.localEulerAngles = new Vector3(0f, -89f, 0f);
                            Vector3 mirrorEntirePos = new Vector3(firstSecWOMirror.transform.position.x + firstSecWOMirror.Info.Depth
                                * Singleton<ConfigManager>.Instance.MmToMtFactor, firstSecWOMirror.transform.position.y,
                                firstSecWOMirror.transform.position.z + firstSecWOMirror.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.25f);
                            m_DraggableMirror.transform.position = mirrorEntirePos;
                        }
                        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)//Front Angle
                        {
                            m_DraggableMirror.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                            Vector3 mirrorEntirePos = new Vector3(firstSecWOMirror.transform.position.x + firstSecWOMirror.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.25f,
                                firstSecWOMirror.transform.position.y, firstSecWOMirror.transform.position.z - firstSecWOMirror.Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor);
                            m_DraggableMirror.transform.position = mirrorEntirePos;
                        }
                        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right) //Right Angle
                        {
                            m_DraggableMirror.transform.localEulerAngles = new Vector3(0f, 89f, 0f);
                            Vector3 mirrorEntirePos = new Vector3(firstSecWOMirror.transform.position.x - firstSecWOMirror.Info.Depth
                                * Singleton<ConfigManager>.Instance.MmToMtFactor, firstSecWOMirror.transform.position.y,
                                firstSecWOMirror.transform.position.z - firstSecWOMirror.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.25f);
                            m_DraggableMirror.transform.position = mirrorEntirePos;
                        }
                    }
                }
                else
                {
                    // A single door gets a full-size preview centred on the pivot along the wall,
                    // with only the depth offset applied.
                    Vector2 mirrorEntireSectionSize = new Vector2(firstSecWOMirror.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor, firstSecWOMirror.Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor);
                    (m_DraggableMirror.transform as RectTransform).sizeDelta = mirrorEntireSectionSize;

                    if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left) //Left Angle
                    {
                        m_DraggableMirror.transform.localEulerAngles = new Vector3(0f, -89f, 0f);
                        Vector3 mirrorEntirePos = new Vector3(firstSecWOMirror.transform.position.x + firstSecWOMirror.Info.Depth
                            * Singleton<ConfigManager>.Instance.MmToMtFactor, firstSecWOMirror.transform.position.y,
                            firstSecWOMirror.transform.position.z);
                        m_DraggableMirror.transform.position = mirrorEntirePos;
                    }
                    else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)//Front Angle
                    {
                        m_DraggableMirror.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                        Vector3 mirrorEntirePos = new Vector3(firstSecWOMirror.transform.position.x, firstSecWOMirror.transform.position.y,
                            firstSecWOMirror.transform.position.z - firstSecWOMirror.Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor);
                        m_DraggableMirror.transform.position = mirrorEntirePos;
                    }
                    else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right) //Right Angle
                    {
                        m_DraggableMirror.transform.localEulerAngles = new Vector3(0f, 89f, 0f);
                        Vector3 mirrorEntirePos = new Vector3(firstSecWOMirror.transform.position.x - firstSecWOMirror.Info.Depth
                            * Singleton<ConfigManager>.Instance.MmToMtFactor, firstSecWOMirror.transform.position.y,
                            firstSecWOMirror.transform.position.z);
                        m_DraggableMirror.transform.position = mirrorEntirePos;
                    }
                }
            }
            else //Handle other variations like sliding
            {
                // Non-swinging styles get the mirror added directly on the selection and return
                // before the preview is shown.
                Singleton<InteractionManager>.Instance.CurrentSelectedProduct.AddMirror();
                return;
            }

            Debug.Log("Mirror pos: " + m_DraggableMirror.transform.position);

            // The preview must be active before Reset, because Unity does not start a coroutine on
            // an inactive GameObject. Reset then rotates the overlay and runs OnDrag to set the
            // target and size.
            m_DraggableMirror.SetActive(true);
            // Moving it to the last sibling places it after its siblings, so in Unity UI it is
            // drawn over them.
            m_DraggableMirror.transform.SetAsLastSibling();
            m_DraggableMirror.GetComponent<MirrorDrag>().Reset();
        }
        else
        {
            // Reached when nothing is selected; the preview is hidden, so MirrorActive then reads
            // false.
            Debug.LogWarning("No wardrobe found without mirror");
            Singleton<DlgManager>.Instance.ShowMessage("Adding Mirror", "No wardrobe found without mirror");
            m_DraggableMirror.gameObject.SetActive(false);
        }
    }

    /**
     * Fix add mirror
     **/
    public void FixMirror()
    {
        // Committing simulates a button release, which hides the preview and overlay and adds the
        // mirror on the side where the preview was left; with no preview showing it does nothing.
        if (MirrorActive)
        {
            m_DraggableMirror.GetComponent<MirrorDrag>().OnMouseBtnPressed(false);
        }
    }
}
