/*
 * Loft section stacked on a corner wardrobe, reusing the corner model code but sized, named and
 * shadowed as a loft. The bottom unit calls UpdateLoftSize, which copies its footprint, sets the
 * loft height, rebuilds the model and lifts the loft onto the bottom section.
 */
using UnityEngine;

public class CornerWardrobeLoftBehaviour : CornerWardrobeBehaviour
{
    protected ProductBehaviour m_ParentObj;
    protected float m_ShadowWidthFactorCornerLoft = .003f; 

    /// <summary>
    /// Replaces the base Start, so no model is built here, and the loft must be parented under a
    /// ProductBehaviour.
    /// </summary>
    public override void Start()
    {
        m_ParentObj = transform.parent.GetComponent<ProductBehaviour>();
        Info.TwoDoor = true;
        Destroy(GetComponent<Drag3D>());
    }

    public void UpdateLoftSize(ProductInfo btmInfo)
    {
        // Width, depth, door count and handle side follow the bottom unit; the height always comes
        // from MinLoftHeight.
        Info.Width = btmInfo.Width;
        Info.Height = Singleton<ConfigManager>.Instance.MinLoftHeight;
        Info.Depth = btmInfo.Depth;
        Info.TwoDoor = btmInfo.TwoDoor;
        Info.HandleOnLeft = btmInfo.HandleOnLeft;

        UpdateSize();
        UpdateLoftPos();
        UpdateLoftheight();
    }

    private void UpdateLoftPos()
    {
        Vector3 pos = Vector3.zero;
        // Sits directly on top of the bottom section, in the parent's local space.
        pos.y = Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor;
        transform.localPosition = pos;
    }
    
    /// <summary>
    /// Width 600 and depth 600 give "600W-600D", or "600W-600D_Ext" for the exterior.
    /// </summary>
    public override string GetResourceName(bool isExternal = false)
    {
        string resName = string.Empty;
        resName += Info.Width.ToString() + "W";
        resName += "-";
        resName += Info.Depth.ToString() + "D";
        if (isExternal)
        {
            resName += "_Ext";
        }
        Debug.Log("LM resource name: " + resName);
        return resName;
    }

    /// <summary>
    /// Uses the wall and floor shadow references already held, without looking them up again, and
    /// leaves the left-hand shadows as they are. For width + depth of 1200 the length is 1200 ×
    /// 0.003 = 3.6.
    /// </summary>
    protected override void UpdateShadows()
    {
        if (Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
        {
            Vector3 pos = m_WallShadow.localPosition;
            pos.y = 0.441f;
            m_WallShadow.localPosition = pos;
            float shadwHeightScale = 1.45f;
            m_WallShadow.localScale = new Vector3(shadwHeightScale,
                                                  (Info.Width + Info.Depth) * m_ShadowWidthFactorCornerLoft,
                                                  1);
            m_FloorShadow.localScale = new Vector3(shadwHeightScale,
                                                   (Info.Width + Info.Depth) * m_ShadowWidthFactorCornerLoft,
                                                   1);
        }
    }
}
