/*
 * Drives a loft section parented under another product, which it treats as its base. The loft
 * cannot be dragged on its own: drags are handed to the parent. UpdateLoftSize copies width and
 * depth from the product below and places the loft a fixed height up. Door frames are cloned from
 * models that WardrobeFrameManager picks for this loft and hung under the door parents.
 */
using UnityEngine;

public class WardrobeLoftBehaviour : ProductBehaviour
{
    public bool OnTopOfNewOffering
    {
        get;
        set;
    }

    protected ProductBehaviour m_ParentObj;
    /// <summary>
    /// Looked up once from the transform's parent and cached, so the loft must already be parented
    /// under a product the first time this is read.
    /// </summary>
    public ProductBehaviour ParentProduct
    {
        get
        {
            if (m_ParentObj == null)
            {
                m_ParentObj = transform.parent.GetComponent<ProductBehaviour>();
            }

            return m_ParentObj;
        }
    }

    public override void Start()
    {
        // Translation is disabled so the loft only moves with its parent, through OnDrag.
        GetComponent<Drag3D>().TranslationDisabled = true;
    }

    public override void OnDrag()
    {
        // Starts the parent's own mouse-down handling, so grabbing the loft moves the whole unit.
        ParentProduct.OnDrag();
        ParentProduct.GetComponent<Drag3D>().DoMouseDownStuff();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void UpdateLoftSize(ProductInfo btmInfo)
    {
        Info.Width = btmInfo.Width;
        // Height ignores the bottom product and always takes the configured minimum loft height.
        Info.Height = Singleton<ConfigManager>.Instance.MinLoftHeight;
        Info.Depth = btmInfo.Depth;
        // Over 750 gives two doors: 900 gives two, and exactly 750 gives one.
        Info.TwoDoor = Info.Width > 750.0f;

        base.UpdateSize();
        UpdateLoftPos();
        UpdateLoftheight();
    }

    private void UpdateLoftPos()
    {
        Vector3 localPos = Vector3.zero;
        // Bottom section height converted with MmToMtFactor. With x and z left at zero, the loft
        // sits directly above the parent's origin.
        localPos.y = Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor;
        transform.localPosition = localPos;
    }

    public override string GetResourceName(bool isExternal = false)
    {
        string modName = string.Empty;

        // Builds names like "900W-600D", or "900W-600D_Ext" when isExternal is true. Width 900 and
        // depth 600 give those strings.
        modName += (Info.Width).ToString() + "W";
        modName += "-";
        modName += (Info.Depth).ToString() + "D";
        if (isExternal)
        {
            modName += "_Ext";
        }

        Debug.Log(modName);
        return modName;
    }


    protected override void AddLeftFrame()
    {
        WardrobeFrameManager.HeightPairInfo frameInfo = Singleton<WardrobeFrameManager>.Instance.GetFrameModelPairInfo(this);

        if (leftFrame != null)
        {
            Destroy(leftFrame);
        }

        // Any earlier frame was destroyed above, so only one clone exists. The clone is reparented
        // and then given the model's local position, rotation and scale. It sits under the door
        // parent as the model sits under its own parent, and all its children go on the Doors
        // layer.
        leftFrame = Instantiate(frameInfo.LeftDoorFrameModel);
        Transform leftTransform = frameInfo.LeftDoorFrameModel.transform;
        leftFrame.transform.SetParent(m_LeftDoorParent.transform, true);

        leftFrame.transform.localPosition = leftTransform.localPosition;
        leftFrame.transform.localEulerAngles = leftTransform.localEulerAngles;
        leftFrame.transform.localScale = leftTransform.localScale;
        NorvanorUtil.SetLayerRecursively(leftFrame, LayerMask.NameToLayer("Doors"));
    }

    protected override void RemoveLeftFrame()
    {
        //not for mackenzie or bonneville
        if (leftFrame != null && Info.FinishFamily != "MacKenzie" && Info.FinishFamily != "Bonneville")
        {
            Destroy(leftFrame);
        }
    }

    protected override void AddRightFrame()
    {
        WardrobeFrameManager.HeightPairInfo frameInfo = Singleton<WardrobeFrameManager>.Instance.GetFrameModelPairInfo(this);

        if (rightFrame != null)
        {
            Destroy(rightFrame);
        }

        // Same steps as AddLeftFrame, using the right-hand model and door parent.
        rightFrame = Instantiate(frameInfo.RightDoorFrameModel);
        Transform rightTransform = frameInfo.RightDoorFrameModel.transform;
        rightFrame.transform.SetParent(m_RightDoorParent.transform, true);

        rightFrame.transform.localPosition = rightTransform.localPosition;
        rightFrame.transform.localEulerAngles = rightTransform.localEulerAngles;
        rightFrame.transform.localScale = rightTransform.localScale;
        NorvanorUtil.SetLayerRecursively(rightFrame, LayerMask.NameToLayer("Doors"));
    }

    protected override void RemoveRightFrame()
    {
        //not for mackenzie or bonneville
        if (rightFrame != null && Info.FinishFamily != "MacKenzie" && Info.FinishFamily != "Bonneville")
        {
            Destroy(rightFrame);
        }
    }
}
