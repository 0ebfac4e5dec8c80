/*
 * A wardrobe product whose whole model is replaced by a catalogue prefab whenever its interior or
 * size changes. ChangeInterior looks up the model, rebuilds the child object, re-finds its doors
 * and interior, and re-applies the door decals. HandleOnLeft decides which single door parent is
 * visible. rightDecal keeps the right door's decal while the product is single-door, so it can be
 * restored when two doors return. Start must run before the door methods, because only
 * ChangeInterior assigns the door parents.
 */
using UnityEngine;

public class KidsWardrobeBehaviour : ProductBehaviour {
    #region Variables
    
    /// <summary>
    /// Instance owned by this product; it is destroyed and replaced on every ChangeInterior.
    /// </summary>
    protected GameObject _parentModelObj;

    public DecalInfo leftDecal;
    public DecalInfo rightDecal;
    #endregion

    #region Public Functions

    public override void Start() {
        // Replaces any inspector-set rightDecal before the first model build.
        rightDecal = new DecalInfo(true);

        // Index 0 builds the first interior option.
        ChangeInterior(0);

        Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
    }

    public override void ChangeInterior(int interiorIndex) {
        Info.InteriorIndex = interiorIndex;
        // This lookup may also reset Info.Depth to the first available depth, so the depth used
        // afterwards is the one actually built.
        InteriorsManager.ModelDepthPair pair = Singleton<InteriorsManager>.Instance.GetModelDepthPair(this);

        InteriorBtnSprite = Singleton<InteriorsManager>.Instance.GetInteriorSpriteUI(this);

        // OptionNum is copied only when the prefab carries InteriorDetails; otherwise the previous
        // value stays.
        InteriorDetails interiorDetails = pair.ParentModelObj.GetComponent<InteriorDetails>();
        if(interiorDetails != null) {
            Info.OptionNum = interiorDetails.OptionNum;
        }

        // Decals are read from the current doors before the model is replaced, since m_LeftDoor
        // and m_RightDoor are reassigned below.
        DecalInfo left = Singleton<DecalsManager>.Instance.GetDoorDecal(m_LeftDoor);
        DecalInfo right = Singleton<DecalsManager>.Instance.GetDoorDecal(m_RightDoor);
        // Single-door: the right door's texture and alignment are stored in rightDecal, then the
        // left decal is mirrored onto the right door. BottomLeft becomes BottomRight; any other
        // alignment becomes TopRight.
        if(Info.TwoDoor == false) {
            if(right != null) {
                if(rightDecal != null && left != null) {
                    rightDecal.SaveTextureAlignment(right.GetTexture(), right.decalAlignment);
                    right.SetTexture(left.GetTexture());
                    if(left.decalAlignment == DecalsManager.DecalAlignment.BottomLeft) {
                        right.decalAlignment = DecalsManager.DecalAlignment.BottomRight;
                    }
                    else {
                        right.decalAlignment = DecalsManager.DecalAlignment.TopRight;
                    }                    
                }                                
            }
        }else {
            // Two-door: the stored texture and alignment are restored onto the right door, if one
            // was saved.
            if(rightDecal != null && rightDecal.GetTexture() != null) {
                if(right != null) {
                    right.SetTexture(rightDecal.GetTexture());
                    right.decalAlignment = rightDecal.decalAlignment;
                }
            }
        }        

        // Extra shelves are cleared and their component removed because they belong to the model
        // being replaced.
        AdtnlShelvesInfo adtnlShelvesInfo = GetComponent<AdtnlShelvesInfo>();
        if(adtnlShelvesInfo != null) {
            adtnlShelvesInfo.ClearShelves();
            adtnlShelvesInfo.HideAvailableSpaces();
            GameObject.Destroy(adtnlShelvesInfo);
        }

        // Destroy takes effect at the end of the frame, but the Find calls below search only the
        // new instance.
        if(_parentModelObj != null)
            Destroy(_parentModelObj);

        _parentModelObj = Instantiate(pair.ParentModelObj);
        // worldPositionStays false keeps the prefab's local placement relative to this product.
        _parentModelObj.transform.SetParent(this.transform, false);

        // The prefab must contain "left", "right" and their "door outside" children; a missing one
        // makes Find return null and .gameObject throws.
        m_LeftDoorParent = _parentModelObj.transform.Find("left").gameObject;
        m_LeftDoor = m_LeftDoorParent.transform.Find("left door outside").gameObject;
        NorvanorUtil.SetLayerRecursively(m_LeftDoor, LayerMask.NameToLayer("Doors"));

        m_RightDoorParent = _parentModelObj.transform.Find("right").gameObject;
        m_RightDoor = m_RightDoorParent.transform.Find("right door outside").gameObject;
        NorvanorUtil.SetLayerRecursively(m_RightDoor, LayerMask.NameToLayer("Doors"));

        // The interior child is optional; when present its layer is reset to Default.
        Transform interiorTrans = _parentModelObj.transform.Find("interior");
        if(interiorTrans != null) {
            NorvanorUtil.SetLayerRecursively(interiorTrans.gameObject, LayerMask.NameToLayer("Default"));
            m_Interior = interiorTrans.gameObject;
        }
        
        if(LoftObj != null)
            LoftObj.GetComponent<WardrobeLoftBehaviour>().UpdateLoftSize(Info);

        CheckAndAddLightmaps();

        if(left != null)
            Singleton<DecalsManager>.Instance.PlaceTexture(left.GetTexture(), left.decalAlignment);

        if(right != null) {
            Singleton<DecalsManager>.Instance.PlaceTexture(right.GetTexture(), right.decalAlignment);
        }
        else if (Info.TwoDoor == false && left != null) {
            DecalsManager.DecalAlignment curAlign = DecalsManager.DecalAlignment.None;
            if (left.decalAlignment == DecalsManager.DecalAlignment.BottomLeft) {
                curAlign = DecalsManager.DecalAlignment.BottomRight;                
            } else {
                curAlign = DecalsManager.DecalAlignment.TopRight;
            }

            Singleton<DecalsManager>.Instance.PlaceTexture(left.GetTexture(), curAlign);
        }
    }

    public override void UpdateSize() {
        // Rebuilds at the current option, so new width, height or depth values take effect through
        // the lookup.
        ChangeInterior(Info.InteriorIndex);
    }

    /// <summary>
    /// HandleOnLeft true shows only the right door parent; false shows only the left one.
    /// </summary>
    public override void UpdateDoorStyle(ProductInfo.SlidingDoorPosition slidingDoorPos = ProductInfo.SlidingDoorPosition.Left) {
        if(!Info.HandleOnLeft) {
            m_LeftDoorParent.SetActive(true);
            m_RightDoorParent.SetActive(false);
        }else {
            m_LeftDoorParent.SetActive(false);
            m_RightDoorParent.SetActive(true);
        }
    }

    protected override void UpdateDoorMaterial() {
    }

    /// <summary>
    /// For example, Width 900, Height 1800, Depth 560 and OptionNum 2 give "900W-1800H-560D_2".
    /// </summary>
    public override string GetResourceName(bool isExternal = false) {
        string lmFileName = string.Empty;

        lmFileName += Info.Width.ToString() + "W";
        lmFileName += "-";

        lmFileName += Info.Height.ToString() + "H";
        lmFileName += "-";

        lmFileName += Info.Depth.ToString() + "D";
        lmFileName += "_";

        lmFileName += Info.OptionNum.ToString();

        Debug.Log("LM resource name: " + lmFileName);
        return lmFileName;
    }

    public override void ChangeHandleSide() {
        Info.HandleOnLeft = !Info.HandleOnLeft;
        
        UpdateDoorStyle(ProductInfo.SlidingDoorPosition.Left);

        // After the toggle, open doors are animated open again so the newly shown door matches the
        // open state.
        if(m_ShowingInteriors) {
            ShowInteriors(true, true);
        }

        if(LoftObj != null) {
            LoftObj.GetComponent<WardrobeLoftBehaviour>().ChangeHandleSide();
        }
    }

    public override void ShowInteriors(bool open, bool wider = true) {
        // Left rotates to +degrees and right to -degrees around local y over one second: 120 when
        // wider, 75 otherwise, and 0 to close.
        float degrees = (wider ? 120f : 75f);
        
        iTween.RotateTo(m_LeftDoorParent, iTween.Hash("y", (open ? degrees : 0), "islocal", true, "time", 1f));
        iTween.RotateTo(m_RightDoorParent, iTween.Hash("y", (open ? -degrees : 0), "islocal", true, "time", 1f));
    }

    #endregion        

    #region Private Functions
    #endregion
}
