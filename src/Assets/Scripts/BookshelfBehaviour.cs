/*
 * Drives bookshelf-style products whose whole model is replaced whenever the interior changes.
 * ChangeInterior records the index and gets the model/depth pair and sprite from InteriorsManager.
 * It swaps the instantiated model, looks up the optional doors and interior by child name, and
 * moves the hierarchy to the "Doors" layer. It then refreshes depth, config string, loft size,
 * lightmaps and shadows. UpdateSize simply reruns ChangeInterior, and ShowInteriors animates the
 * doors it found. Shadow scale and the lightmap resource name are derived from Info's width,
 * height, depth and option number.
 */
using UnityEngine;

public class BookshelfBehaviour : ProductBehaviour {

    protected GameObject _parentModelObj;

    public InteriorDetails InteriorDet;

    /// <summary>
    /// Start always builds interior 0, replacing any index already held in Info, then reapplies the
    /// current dimensions visibility.
    /// </summary>
    public override void Start()
    {
        ChangeInterior(0);
		Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
    }

    public override void ChangeInterior(int interiorIndex)
    {
        Info.InteriorIndex = interiorIndex;

        InteriorsManager.ModelDepthPair md = Singleton<InteriorsManager>.Instance.GetModelDepthPair(this);
        
        InteriorBtnSprite = Singleton<InteriorsManager>.Instance.GetInteriorSpriteUI(this);
        // OptionNum is copied from the model's InteriorDetails when present; otherwise the
        // previous value is kept.
        InteriorDet = md.ParentModelObj.GetComponent<InteriorDetails>();

        if (InteriorDet != null)
        {
            Info.OptionNum = InteriorDet.OptionNum;
        }

        Debug.Log("dresser game obj: " + md.ParentModelObj);

        // The old model is destroyed before the new one is created, so only one model copy hangs
        // under the product.
        if (_parentModelObj != null)
        {
            Destroy(_parentModelObj);
        }

        _parentModelObj = Instantiate(md.ParentModelObj);
        // Passing false keeps the prefab's local position, rotation and scale relative to the
        // product.
        _parentModelObj.transform.SetParent(this.transform, false);

        //Set right door if product has one
        Transform rightDoorTransform = _parentModelObj.transform.Find("right door");
        // Doors are found only by exact child names "right door" and "left door"; with no match
        // the field is not reassigned.
        if (rightDoorTransform != null)
            m_RightDoor = rightDoorTransform.gameObject;

        // The door objects themselves act as the rotation targets that ShowInteriors animates.
        m_RightDoorParent = m_RightDoor;

        //Set left door if product has one
        Transform leftDoorTransform = _parentModelObj.transform.Find("left door");
        if (leftDoorTransform != null)
            m_LeftDoor = leftDoorTransform.gameObject;

		// The whole product hierarchy is moved to the "Doors" layer recursively.
		NorvanorUtil.SetLayerRecursively(gameObject, LayerMask.NameToLayer("Doors"));

        Transform interiorTransform = _parentModelObj.transform.Find("interior");
        if (interiorTransform != null)
        {
            NorvanorUtil.SetLayerRecursively(interiorTransform.gameObject, LayerMask.NameToLayer("Doors")); 
            m_Interior = interiorTransform.gameObject;
        }

        m_LeftDoorParent = m_LeftDoor;

        // Depth comes from the model pair and is set before the shadow and lightmap steps, which
        // read Info.Depth.
        Info.Depth = md.Depth;

        Singleton<ConfigManager>.Instance.UpdateConfigString();

        if (LoftObj != null)
        {
            LoftObj.GetComponent<WardrobeLoftBehaviour>().UpdateLoftSize(Info);
        }

        CheckAndAddLightmaps();

        UpdateShadows();
    }

    public override void UpdateSize()
    {
        ChangeInterior(Info.InteriorIndex);
    }

    public override void UpdateDoorStyle(ProductInfo.SlidingDoorPosition slidingDoorPos)
    {
    }

    /// <summary>
    /// With both doors, each swings to plus or minus 80 degrees about local z, whether or not wider
    /// is set. With only a right door it turns about local y: -120 degrees when wider, -80
    /// otherwise. Closing returns to 0. Every tween lasts one second.
    /// </summary>
    public override void ShowInteriors(bool open, bool wider)
    {
        m_ShowingInteriors = open;
        if (m_LeftDoorParent != null && m_RightDoorParent != null)
        {
            iTween.RotateTo(m_LeftDoorParent, iTween.Hash("z", open ? wider ? 80f : 80f : 0f , "islocal", true, "time", 1f));
            iTween.RotateTo(m_RightDoorParent, iTween.Hash("z", open ? wider ? -80f : -80f : 0f, "islocal", true, "time", 1f));
        }
        else if (m_RightDoorParent != null)
        {
            iTween.RotateTo(m_RightDoorParent, iTween.Hash("y", open ? wider ? -120f : -80f : 0f, "islocal", true, "time", 1f));
        }
    }

    override protected void UpdateShadows()
    {
        float floorShadowDepth;
        // Wall shadow height: 1800 gives 2.8, 1950 gives 3.3, any other height 3.8; non-wardrobe
        // families subtract 0.13, e.g. 1950 becomes 3.17.
        float ht = Info.Height == 1800 ? 2.8f : Info.Height == 1950 ? 3.3f : 3.8f;
        
        if(Info.Family != ProductInfo.ProductFamily.Wardrobe)
        ht -= 0.13f;

        // Loft families override this: the wall shadow is raised to local y 0.441 and its height
        // is fixed at 1.45.
        if (Info.Family == ProductInfo.ProductFamily.HangingLoft || Info.Family == ProductInfo.ProductFamily.Loft)
        {
            Vector3 newFloorShadowPosition = m_WallShadow.localPosition;
            newFloorShadowPosition.y = 0.441f;
            m_WallShadow.localPosition = newFloorShadowPosition;
            ht = 1.45f;
        }

        m_WallShadow.localScale = new Vector3(Info.Width * m_ShadowWidthPerMm, ht, 1.0f);
        float d = Info.Width * m_ShadowWidthPerMm - 0.2f;
        // Depth 600 gives 1.1 + 0.12 = 1.22; depth 400 gives 1.1 - 200 * 0.0022 = 0.66.
        floorShadowDepth = 1.1f - ((600f -Info.Depth)*0.0022f) + (Info.Depth == 600 ? 0.12f : 0f);

        // Options 5 and 6 fix the floor shadow width at 0.41. Options 1, 2 and 5 halve its depth,
        // so option 5 at depth 600 gets 0.41 by 0.61.
        if (Info.OptionNum == 5 || Info.OptionNum == 6)
            d = 0.41f;

        if (Info.OptionNum == 1 || Info.OptionNum == 2 || Info.OptionNum == 5 )
        {
            floorShadowDepth /= 2f;
        }

        m_FloorShadow.localScale = new Vector3(d, floorShadowDepth, 1.0f);



    }

    /// <summary>
    /// Builds names such as "800W-1950H-600D_3" for width 800, height 1950, depth 600 and option 3;
    /// isExternal does not change the result.
    /// </summary>
    public override string GetResourceName(bool isExternal = false)
    {
        string resource_name = string.Empty;
        resource_name += Info.Width.ToString() + "W";
        resource_name = resource_name + "-";
        resource_name += Info.Height.ToString() + "H";
        resource_name = resource_name + "-";
        resource_name += Info.Depth.ToString() + "D";
        resource_name = resource_name + "_";
        resource_name += Info.OptionNum.ToString();

        Debug.Log("LM resource name: " + resource_name);

        return resource_name;
    }

    override protected void UpdateInteriorMaterial (Material finishMaterial , bool isPrimaryFinish) {

        // Only finishes that FinishMapping marks as dark interiors are changed.
        // "Tenerey~Chocolate" gets an albedo colour in place of emission, both get smoothness, and
        // other finishes leave the material untouched.
        if (Singleton<FinishMapping>.Instance.IsInteriorDark(Info.Finish))
        {
            if (Info.Finish != "Tenerey~Chocolate")
            {
                finishMaterial.SetColor("_EmissionColor", Singleton<FinishMapping>.Instance.GetEmissionColor(Info.Finish));
                finishMaterial.SetFloat("_Glossiness", Singleton<FinishMapping>.Instance.GetSmoothnessValue(Info.Finish));
            }

            else
            {
                Color c = Singleton<FinishMapping>.Instance.GetAlbedoColor(Info.Finish);
                finishMaterial.color = c;
                finishMaterial.SetFloat("_Glossiness", Singleton<FinishMapping>.Instance.GetSmoothnessValue(Info.Finish));
               
            }
        }
        
    }

}
