/*
 * Builds a dresser's model from the parent model that InteriorsManager returns for this product,
 * replacing any earlier instance under this transform. ChangeInterior records the interior and
 * option number in Info, finds the Door and optional Interior children, sets their layers and
 * resizes any loft. It then applies lightmaps and shadows. UpdateSize reruns the same path.
 * CheckAndAddLightmaps registers this product with LightmapsManager and applies saved interior and
 * exterior lightmap data loaded from Resources under names built by GetResourceName. Opening
 * swings the single door on its local z axis.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DresserBehaviour : ProductBehaviour
{
    protected GameObject _parentModelObj;

    public override void Start()
    {
        // Builds the model for interior index 0 and reapplies the dimension display in its current
        // on/off state.
        ChangeInterior(0);
        Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
    }

    public override void ChangeInterior(int interiorIndex)
    {
        // The dresser sets its handle on the left for every interior index.
        Info.HandleOnLeft = true;

        //save interior number
        Info.InteriorIndex = interiorIndex;
        
        //Get the parent model dimensions
        InteriorsManager.ModelDepthPair p = Singleton<InteriorsManager>.Instance.GetModelDepthPair(this);

        //Get interior details and save the option number for later
        InteriorDetails details = p.ParentModelObj.GetComponent<InteriorDetails>();
        // Without InteriorDetails the previous OptionNum is kept; it feeds the lightmap resource
        // name.
        if (details != null)
        {
            Info.OptionNum = details.OptionNum;
        }

        Debug.Log("dresser game obj: " + p.ParentModelObj);

        // destroy old model
        if (_parentModelObj != null)
            Destroy(_parentModelObj);
        
        //instantaite the new parent model 
        _parentModelObj = Instantiate(p.ParentModelObj); 
        // Passing false keeps the prefab's local pose relative to the dresser rather than its
        // world pose.
        _parentModelObj.transform.SetParent(transform, false);

        //get door
        m_RightDoor = _parentModelObj.transform.Find("Door").gameObject;
        // The parent model needs a child named Door, or Find returns null and this line throws.
        NorvanorUtil.SetLayerRecursively(m_RightDoor, LayerMask.NameToLayer("Doors"));

        //get interior
        Transform tf_interior = _parentModelObj.transform.Find("Interior");
        if (tf_interior != null)
        {
            NorvanorUtil.SetLayerRecursively(tf_interior.gameObject, LayerMask.NameToLayer("Default"));
            m_Interior = tf_interior.gameObject;
        }
        else
            m_Interior = null;


        // The door object is also the pivot that ShowInteriors rotates.
        m_RightDoorParent = m_RightDoor;

        //Update loft size
        if (LoftObj != null)
            LoftObj.GetComponent<WardrobeLoftBehaviour>().UpdateLoftSize(Info);

        // Runs after m_Interior and _parentModelObj are set, because the lightmap data is applied
        // to them.
        CheckAndAddLightmaps();

        UpdateShadows();
    }


    public override void CheckAndAddLightmaps()
    {
        //add lightmaps info
        if (LMInfoOffsetIndex == 0)
        {
            Singleton<LightmapsManager>.Instance.AddLightmap(this);
        }
        else
        {
            Singleton<LightmapsManager>.Instance.UpdateLightmap(this);
        }

        //Copy saved lightmaps for current size
        string familyStr = Info.Family.ToString();
        // With Width 60, Height 80, Depth 45 and OptionNum 2, the path is
        // LMPrefabs/<family>/60W-80H-45D_2_saved_LMInfo.
        string lmPath = "LMPrefabs/" + familyStr + "/" + GetResourceName() + "_saved_LMInfo";

        Debug.Log("LMprefab path: " + lmPath);         

        LmInfoComp lmInfo = Resources.Load<LmInfoComp>(lmPath);

        // If there is no interior or no saved interior data, neither interior nor exterior
        // lightmaps are applied.
        if (m_Interior != null && lmInfo != null)
        {

            //Lightmaps for interior
            LmInfoComp interior_lmInfo = null;
            // Immediate removal ensures the newly added component is the only one on the object.
            DestroyImmediate(m_Interior.GetComponent<LmInfoComp>());
                interior_lmInfo = m_Interior.AddComponent<LmInfoComp>();

            string ext_lmPath = "LMPrefabs/" + familyStr + "/" + GetResourceName(true) + "_saved_LMInfo";

            Debug.Log("LMprefab path: " + ext_lmPath);         

            LmInfoComp ext_lmInfo = Resources.Load<LmInfoComp>(ext_lmPath);

            //Lightmaps for exterior
            LmInfoComp exterior_lmInfo = null;
            DestroyImmediate(_parentModelObj.GetComponent<LmInfoComp>());
                exterior_lmInfo = _parentModelObj.AddComponent<LmInfoComp>();

            // Exterior data is optional; without it the empty component is still applied with its
            // offset.
            if (ext_lmInfo != null)
                ext_lmInfo.CopyTo(exterior_lmInfo);

            // The interior and exterior use separate lightmap index offsets.
            exterior_lmInfo.LmIndexOffset = LMInfoOffsetIndex_Ext;
            exterior_lmInfo.Apply();
            

            lmInfo.CopyTo(interior_lmInfo);

            interior_lmInfo.LmIndexOffset = LMInfoOffsetIndex;
            interior_lmInfo.Apply();
        }
    }


    public override void UpdateSize()
    {
        // Rebuilds at the current interior index so the new size picks its matching model.
        ChangeInterior(Info.InteriorIndex);
    }

    public override void UpdateDoorStyle(ProductInfo.SlidingDoorPosition slidingDoorPos)
    {
        //do nothing
    }

    public override void ShowInteriors(bool open, bool wider)
    {
        m_ShowingInteriors = open;
        // Opening rotates the door to -80 degrees on local z over 1 second; wider is ignored.
        iTween.RotateTo(m_RightDoorParent, iTween.Hash("z", open ? -80f : 0f, "islocal", true, "time", 1f));
    }

    public override string GetResourceName(bool isExternal = false)
    {
        string name = string.Empty;

        name += Info.Width.ToString() + "W";
        name += "-";
        name += Info.Height.ToString() + "H";
        name += "-";
        name += Info.Depth.ToString() + "D";
        name += "_";

        if (isExternal)
        {
            name += "Ext";
        }

        // The Ext tag sits directly before the option number, for example 60W-80H-45D_Ext2.
        name += Info.OptionNum.ToString();

        Debug.Log("LM resource name: " + name);

        return name;
    }

}
