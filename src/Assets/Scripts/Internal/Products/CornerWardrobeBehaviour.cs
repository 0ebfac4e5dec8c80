/*
 * Drives a two-door corner wardrobe. The model is rebuilt from InteriorsManager each time the
 * interior or size changes. ChangeInterior is the central step: it swaps the prefab instance,
 * finds the doors, handle and interior in it, sets their layers, restores the door state,
 * reapplies lightmaps and resizes the corner shadows. Start and UpdateSize both run it, and
 * UpdateSize also resizes the loft above. Two tap targets cover the two wings of the corner; a tap
 * turns the camera to the corner view and either selects the unit or toggles its doors. OnDestroy
 * removes the second tap target, the loft and the exterior lightmap slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CornerWardrobeBehaviour : ProductBehaviour
{
    public Material[] ModifiableMaterialList
    {
        get { return m_ModifiableMaterialList; }
        set { m_ModifiableMaterialList = value; }
    }

    public Material[] ModifiableMaterialList2
    {
        get { return m_ModifiableMaterialList2; }
        set { m_ModifiableMaterialList2 = value; }
    }

    /// <summary>
    /// Current prefab instance; ChangeInterior destroys and replaces it, and the door, handle,
    /// interior and shadow references all point inside it.
    /// </summary>
    protected GameObject _parentModelObj;
    protected GameObject _productBtnUI_2;
    protected Transform m_leftbackShadow;
    protected Transform m_leftbottomShadow;

    /// <summary>
    /// Material slots whose names start with "Daintree" on the left door, gathered once per model
    /// and cleared when the model is rebuilt.
    /// </summary>
    protected List<int> _matIndeces = new List<int>();

    /// <summary>
    /// Always uses two doors and starts on interior 0. The Drag3D component is removed, and the
    /// shared CornerWardrobeWidth is set to width plus depth, so 600 + 600 gives 1200.
    /// </summary>
    public override void Start()
    {
        CWPosition = ProductBehaviour.CornerWardrobePosition.None;
        Info.TwoDoor = true;
        ChangeInterior(0);
        Destroy(GetComponent<Drag3D>());
        Singleton<ConfigManager>.Instance.CornerWardrobeWidth = Info.Width + Info.Depth;
    }

    public override void ChangeInterior(int interiorIndex)
    {
        // Stored before the lookup, because GetModelDepthPair is passed this product and
        // CheckAndAddLightmaps reads Info afterwards.
        Info.InteriorIndex = interiorIndex;
        InteriorsManager.ModelDepthPair pair = Singleton<InteriorsManager>.Instance.GetModelDepthPair(this);
        InteriorDetails interiorDetails = pair.ParentModelObj.GetComponent<InteriorDetails>();
        if (interiorDetails != null)
        {
            // If the prefab has no InteriorDetails, the previous OptionNum stays and still sets
            // the "_N" suffix in GetResourceName.
            Info.OptionNum = interiorDetails.OptionNum;
        }
        Debug.Log("corner wardrobe game obj: " + pair.ParentModelObj);
        if (_parentModelObj != null)
            Destroy(_parentModelObj);

        _parentModelObj = GameObject.Instantiate(pair.ParentModelObj);
        _parentModelObj.transform.SetParent(transform, false);
        m_Shell = _parentModelObj;
        // The prefab must have children named "right door", "left door" and "left door/door
        // handle"; if one is missing, Find returns null and .gameObject throws. "interior" is
        // optional.
        m_RightDoorParent = _parentModelObj.transform.Find("right door").gameObject;
        m_LeftDoorParent = _parentModelObj.transform.Find("left door").gameObject;
        m_LeftDoorHandle = m_LeftDoorParent.transform.Find("door handle").gameObject;
        Transform loadedInterior = _parentModelObj.transform.Find("interior");
        if (loadedInterior != null)
        {
            NorvanorUtil.SetLayerRecursively(loadedInterior.gameObject, LayerMask.NameToLayer("Default"));
            m_Interior = loadedInterior.gameObject;
        }
        NorvanorUtil.SetLayerRecursively(m_RightDoorParent, LayerMask.NameToLayer("Doors"));
        NorvanorUtil.SetLayerRecursively(m_LeftDoorParent, LayerMask.NameToLayer("Doors"));
        _parentModelObj.layer = LayerMask.NameToLayer("Doors");

        // Brings the new doors to the current open or closed state, since the new instance starts
        // at its prefab pose.
        ShowInteriors(m_ShowingInteriors, true);
        CheckAndAddLightmaps();
		_matIndeces.Clear();
		UpdateShadows();
    }

    /// <summary>
    /// An offset index of 0 means this product has no lightmap slot yet, so one is added; otherwise
    /// the existing slot is updated.
    /// </summary>
    public override void CheckAndAddLightmaps()
    {
        if (LMInfoOffsetIndex == 0)
        {
            Singleton<LightmapsManager>.Instance.AddLightmap(this);
        }
        else
        {
            Singleton<LightmapsManager>.Instance.UpdateLightmap(this);
        }
        string family = Info.Family.ToString();
        // For example, "LMPrefabs/<Family>/600W-2100H-600D_2_saved_LMInfo" for the interior, and
        // the same without "_2" for the exterior.
        string lmrespath = "LMPrefabs/" + family + "/" +
            GetResourceName() + "_saved_LMInfo";
        Debug.Log("LMprefab path: " + lmrespath);
        LmInfoComp prefabObjLMInfo = Resources.Load<LmInfoComp>(lmrespath);
        if (m_Interior != null && prefabObjLMInfo != null)
        {
            LmInfoComp lmic = null;
            // DestroyImmediate removes the old component before AddComponent, so later
            // GetComponent calls cannot return the stale one.
            DestroyImmediate(m_Interior.GetComponent<LmInfoComp>());
            lmic = m_Interior.AddComponent<LmInfoComp>();
            string lmrespath_Ext = "LMPrefabs/" + family + "/" +
                                GetResourceName(true) + "_saved_LMInfo";
            Debug.Log("LMprefab path: " + lmrespath_Ext);
            LmInfoComp lmextobj = Resources.Load<LmInfoComp>(lmrespath_Ext);
            LmInfoComp lmicExt = null;
            DestroyImmediate(_parentModelObj.GetComponent<LmInfoComp>());
            lmicExt = _parentModelObj.AddComponent<LmInfoComp>();

            // If no exterior data loads, the fresh component still gets its offset and Apply is
            // still called, but with nothing copied into it.
            if (lmextobj != null)
                lmextobj.CopyTo(lmicExt);
            lmicExt.LmIndexOffset = LMInfoOffsetIndex_Ext;
            lmicExt.Apply();
            prefabObjLMInfo.CopyTo(lmic);
            lmic.LmIndexOffset = LMInfoOffsetIndex;
            lmic.Apply();
        }
    }

    public override void UpdateSize()
    {
        // Rebuilds with the same interior index so the model picks up the new dimensions; the loft
        // is then matched to this unit's Info.
        Singleton<ConfigManager>.Instance.CornerWardrobeWidth = Info.Width + Info.Depth;
        ChangeInterior(Info.InteriorIndex);
        if (LoftObj != null)
        {
            LoftObj.GetComponent<CornerWardrobeLoftBehaviour>().UpdateLoftSize(Info);
        }
    }

    public override void UpdateDoorStyle(ProductInfo.SlidingDoorPosition slidingDoorPos)
    {
    }

    public override void ShowInteriors(bool open, bool wider = false)
    {
        m_ShowingInteriors = open;
        // Both doors tween their local z rotation over one second, the left one to +140° and the
        // right one to −140° when open, and both back to 0° when closed.
        iTween.RotateTo(m_LeftDoorParent,
            iTween.Hash("z", open ? 140.0f : 0.0f, "islocal", true, "time", 1.0f));
        iTween.RotateTo(m_RightDoorParent,
            iTween.Hash("z", open ? -140.0f : 0.0f, "islocal", true, "time", 1.0f));
    }

    public override void OnDrag()
    {
    }

    public override void DragDone()
    {

    }

    /// <summary>
    /// The two tap targets are created only once, then repositioned on every call.
    /// </summary>
    protected override IEnumerator AddProductBtnUI()
    {
        if (m_ProductBtnUI == null)
        {
            DoModuleBtnSetup(out m_ProductBtnUI);
            DoModuleBtnSetup(out _productBtnUI_2);
        }
        bool leftAnchor = Singleton<RoomResize>.Instance.FrontWallAnchor ==
                            RoomResize.WallAnchor.Left;
        // set position
        m_ProductBtnUI.transform.position = transform.position +
                                            Vector3.back *
                                            Singleton<ConfigManager>.Instance.CurrentDepth * Singleton<ConfigManager>.Instance.MmToMtFactor
                                                +
                                                (leftAnchor ? Vector3.right : Vector3.left) * Info.Depth *
                                                 Singleton<ConfigManager>.Instance.MmToMtFactor;
        (m_ProductBtnUI.transform as RectTransform).sizeDelta =
         new Vector2(Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor,
         Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor);
        (m_ProductBtnUI.transform as RectTransform).pivot = leftAnchor ?
                                                    new Vector2(0, 0) :
                                                    new Vector2(1, 0);
        // second ui btn
        _productBtnUI_2.transform.position = transform.position +
                                            (leftAnchor ? Vector3.right : Vector3.left) *
                                            Singleton<ConfigManager>.Instance.CurrentDepth * Singleton<ConfigManager>.Instance.MmToMtFactor
                                            + Vector3.back * Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
        // The second target is turned 90° about y, to +90 for a right-anchored wall and −90
        // otherwise, so it lies along the other wing; its pivot is on the opposite bottom corner
        // from the first target.
        var rotY = m_ProductBtnUI.transform.eulerAngles;
        rotY.y = 90 * (Singleton<RoomResize>.Instance.FrontWallAnchor ==
                            RoomResize.WallAnchor.Right ? 1 : -1);
        _productBtnUI_2.transform.eulerAngles = rotY;

        (_productBtnUI_2.transform as RectTransform).sizeDelta =
         new Vector2(Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor,
         Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor);
        (_productBtnUI_2.transform as RectTransform).pivot = leftAnchor ?
                                            new Vector2(1, 0) : new Vector2(0, 0);
        yield return new WaitForEndOfFrame();
    }

    protected void DoModuleBtnSetup(out GameObject btnObj)
    {

        // Keeps the world position when parenting, and the fixed sibling index sets its draw order
        // among the canvas children.
        btnObj = GameObject.Instantiate(m_ProductBtnPrefab);
        btnObj.SetActive(true);
        btnObj.transform.SetParent(m_ProductBtnCanvas.transform, true);
        btnObj.transform.SetSiblingIndex(3);
        btnObj.GetComponent<LongPressEventTrigger>().onClick.AddListener(
            delegate ()
            {
                OnSingleTap();
            }
        );
        btnObj.GetComponent<LongPressEventTrigger>().onLongPress.AddListener(
            delegate ()
            {
                OnLongPress();
            }
        );
        // Takes this object's Drag3D, which is null if none is present.
        btnObj.GetComponent<Drag3D_UI>().Dragger = GetComponent<Drag3D>();
    }


    /// <summary>
    /// Taps are ignored while the camera is tweening. If the wall anchor is neither Left nor Right,
    /// the camera is not moved.
    /// </summary>
    public override void OnSingleTap()
    {
        Debug.Log("Single tap Detected");
        // room tweening, yield inportant action ?
        if (Singleton<RoomResize>.Instance.MainCameraTweening)
            return;
        // camera update
        if (Singleton<RoomResize>.Instance.FrontWallAnchor ==
            RoomResize.WallAnchor.Left)
            Singleton<RoomResize>.Instance.UpdateCameraView(RoomResize.CamFacing.LeftCorner);
        else if (Singleton<RoomResize>.Instance.FrontWallAnchor ==
            RoomResize.WallAnchor.Right)
            Singleton<RoomResize>.Instance.UpdateCameraView(RoomResize.CamFacing.RightCorner);
        // new selected product check
        if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != this)
        {
            // On the first tap the unit is selected, other doors are closed, products are
            // rearranged, the product panel opens and this unit's doors open; later taps only
            // toggle the doors.
            Singleton<InteractionManager>.Instance.CurrentSelectedProduct = this;
            Singleton<GUIManager>.Instance.CloseAllDoors();
            Singleton<ProductArranger>.Instance.Arrange(null);
            Singleton<GUIManager>.Instance.OpenProductMainPanel();
            ShowInteriors(true, true);
        }
        else
        {
            ToggleDoor();
        }

    }

    protected override void OnDestroy()
    {
        if (_productBtnUI_2)
        {
            Destroy(_productBtnUI_2);
        }
        // The loft is destroyed through ProductManager, and only while that manager instance still
        // exists.
        if (LoftObj != null && Singleton<ProductManager>.Instance != null)
        {
            Singleton<ProductManager>.Instance.DestroyProduct(LoftObj.GetComponent<CornerWardrobeLoftBehaviour>());
        }
        base.OnDestroy();
        // Runs after base.OnDestroy and releases the exterior lightmap slot, but only if one was
        // assigned.
        if(LMInfoOffsetIndex_Ext != 0 && Singleton<LightmapsManager>.Instance != null)
            {
                Singleton<LightmapsManager>.Instance.RemoveLightmap(LMInfoOffsetIndex_Ext);
            }
    }

    /// <summary>
    /// Width 600, height 2100, depth 600 and option 2 give "600W-2100H-600D_2"; the external name
    /// omits "_2".
    /// </summary>
    public override string GetResourceName(bool isExternal = false)
    {
        string resName = string.Empty;
        resName += Info.Width.ToString() + "W";
        resName += "-";
        resName += Info.Height.ToString() + "H";
        resName += "-";
        resName += Info.Depth.ToString() + "D";
        if (!isExternal)
        {

            resName += "_";
            resName += Info.OptionNum.ToString();
        }

        Debug.Log("LM resource name: " + resName);
        return resName;
    }

    protected override void UpdateDoorMaterial()
    {
        var left = m_LeftDoorParent.GetComponent<Renderer>();
        var right = m_RightDoorParent.GetComponent<Renderer>();
        // Bonneville finishes replace material slot 2 on both doors with a tinted shared material
        // and hide the handle; other finishes put ModifiableMaterialList[0] in that slot and show
        // the handle.
        if (Info.FinishFamily == "Bonneville")
        {
            // change mat
            if (_matIndeces.Count < 1)
            {
                // looking for Daintree mat index
                for (int i = 0; i < left.materials.Length; ++i)
                {
                    if (left.materials[i].name.StartsWith("Daintree"))
                    {
                        _matIndeces.Add(i);
                    }
                }
            }
            // set custom bonneville mat
            var mat = m_BonnevilleMaterial;
            if (Info.FinishOnly == "Bronze")
            {
                // Color32 converts to Color and the multiply scales alpha too, so the alpha
                // becomes 0.6, the same as white × 0.6.
                mat.color = new Color32(242, 202, 162, 255) * .6f;
            }
            else
            {
                mat.color = Color.white * .6f;
            }
            int matIndex = 2;
            // The result is assigned back because Renderer.materials returns a copy of the array,
            // and changes only take effect when it is reassigned.
            left.materials = UpdateAppropriateMaterial(left.materials, matIndex, mat);
            right.materials = UpdateAppropriateMaterial(right.materials, matIndex, mat);
            m_LeftDoorHandle.SetActive(false);
        }
        else
        {
            int matIndex = 2;
            left.materials = UpdateAppropriateMaterial(left.materials, matIndex,
                                                        ModifiableMaterialList[0]);
            right.materials = UpdateAppropriateMaterial(right.materials, matIndex,
                                                        ModifiableMaterialList[0]);
            m_LeftDoorHandle.SetActive(true);
        }
    }

    /// <summary>
    /// Right-hand shadows go into the inherited wall and floor fields, and left-hand ones into the
    /// extra fields; all four must exist under "Shadow" in the current model.
    /// </summary>
    protected override void UpdateShadows()
    {
        // corner
        m_WallShadow = _parentModelObj.transform.Find("Shadow/back_right");
        m_FloorShadow = _parentModelObj.transform.Find("Shadow/bottom_right");
        m_leftbackShadow = _parentModelObj.transform.Find("Shadow/back_left");
        m_leftbottomShadow = _parentModelObj.transform.Find("Shadow/bottom_left");
        // Height 1800 gives 2.6 and 1950 gives 3.0; any other height gives 3.44.
        float shadowHeightScale = Info.Height == 1800f ? 2.6f :
                                  Info.Height == 1950f ? 3.0f : 3.44f;
        // For width + depth of 1200 the factor is 0.0018, so the shadow length is 1200 × 0.0018 =
        // 2.16.
        float shadowWidthFactor = Info.Width + Info.Depth <= 950f ? 0.00155f :
                                  Info.Width + Info.Depth < 1200f ? 0.0017f : 0.0018f;
        m_WallShadow.localScale = new Vector3(shadowHeightScale, (Info.Width + Info.Depth) * shadowWidthFactor, 1f);
        m_leftbackShadow.localScale = m_WallShadow.localScale;
        // A depth of 600 gives 1.1 across; a depth of 400 gives 1.1 − 200 × 0.00395 = 0.31.
        m_leftbottomShadow.localScale = new Vector3(1.1f - (600f - Info.Depth) * 0.00395f,
                                                    (Info.Width + Info.Depth) * shadowWidthFactor, 1f);
        m_FloorShadow.localScale = m_leftbottomShadow.localScale;
    }

    /// <summary>
    /// The frame is parented to the left door so it swings with it. For width + depth of 1200 it
    /// gets y 0.6007, x −0.021 and scale x 1.003.
    /// </summary>
    protected override void AddLeftFrame()
    {
        var frameModel = Singleton<WardrobeFrameManager>.Instance.GetFrameModelPairInfo(this);
        if (leftFrame != null)
            Destroy(leftFrame);
        leftFrame = GameObject.Instantiate(frameModel.LeftDoorFrameModel);
        leftFrame.transform.SetParent(m_LeftDoorParent.transform, false);
        float depthWidth = Info.Width + Info.Depth;
        float posY = depthWidth > 1050f ? .6007f :
                     depthWidth > 900f ? .4510f : .4715f;
        float posX = depthWidth > 900f ? -.0210f : -.02070f;
        leftFrame.transform.localPosition = new Vector3(posX, posY, 0f);
        leftFrame.transform.localEulerAngles = new Vector3(0, -90, -90f);
        float scaleX = depthWidth > 1050f ? 1.003f : 1.05f;
        leftFrame.transform.localScale = new Vector3(scaleX, 1.008f, 1.169f);
        NorvanorUtil.SetLayerRecursively(leftFrame, LayerMask.NameToLayer("Doors"));

    }

    /// <summary>
    /// MacKenzie and Bonneville finishes keep their frames.
    /// </summary>
    protected override void RemoveLeftFrame()
    {
        if (leftFrame != null && Info.FinishFamily != "MacKenzie" &&
            Info.FinishFamily != "Bonneville")
        {
            Destroy(leftFrame);
        }
    }

    /// <summary>
    /// The frame's x scale steps with width + depth: above 1050 it is 1.038, above 900 it is 1.049,
    /// otherwise 1.097.
    /// </summary>
    protected override void AddRightFrame()
    {
        var frameModel = Singleton<WardrobeFrameManager>.Instance.GetFrameModelPairInfo(this);
        if (rightFrame != null)
            Destroy(rightFrame);
        rightFrame = GameObject.Instantiate(frameModel.RightDoorFrameModel);
        rightFrame.transform.SetParent(m_RightDoorParent.transform, false);
        rightFrame.transform.localPosition = new Vector3(-.001f, -.021f, 0f);
        rightFrame.transform.localEulerAngles = new Vector3(90, 0f, 0f);
        float depthWidth = Info.Width + Info.Depth;
        float scaleX = depthWidth > 1050f ? 1.038f :
                       depthWidth > 900f ? 1.049f : 1.097f;
        rightFrame.transform.localScale = new Vector3(scaleX, 1.008f, 1.169f);
        NorvanorUtil.SetLayerRecursively(rightFrame, LayerMask.NameToLayer("Doors"));
    }

    protected override void RemoveRightFrame()
    {
        if (rightFrame != null && Info.FinishFamily != "MacKenzie" &&
            Info.FinishFamily != "Bonneville")
        {
            Destroy(rightFrame);
        }
    }
}
