/*
 * Wall unit mounted above a study table and driven entirely by it. Start does nothing, so the
 * model appears only when the table calls UpdateSize or ChangeInterior. ChangeInterior loads the
 * chosen model turned 180 degrees, picks up its door children, lifts the unit to the bottom
 * section height and sets render layers. ShowInteriors swings the doors open or closed with
 * iTween, and GetResourceName prefers the model's lightmap dimensions when building its key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StudyWallUnitBehaviour : ProductBehaviour {

    protected GameObject _parentModelObj;

    /// <summary>
    /// Left empty so setup waits for the owning StudyTableBehaviour.
    /// </summary>
    public override void Start()
    {
    }

    public override void ChangeInterior(int interiorIndex)
	{
		Info.InteriorIndex = interiorIndex;

		InteriorsManager.ModelDepthPair pair = Singleton<InteriorsManager>.Instance.GetModelDepthPair(this);

		Debug.Log("Study wall game obj: " + pair.ParentModelObj);

		InteriorDetails intBeh = pair.ParentModelObj.GetComponent<InteriorDetails>();
		if(intBeh != null)
		{
			Info.OptionNum = intBeh.OptionNum;
		}

		if(_parentModelObj != null)
			Destroy(_parentModelObj);
		_parentModelObj = Instantiate(pair.ParentModelObj);
		_parentModelObj.transform.SetParent(this.transform, false);
		// The clone is turned 180 degrees about y relative to this unit.
		_parentModelObj.transform.localEulerAngles = new Vector3(0,180,0);

		//get right and left door
		Transform rightDoorTrans = _parentModelObj.transform.Find("RightDoor");
		if(rightDoorTrans != null)
		{
			m_RightDoor = rightDoorTrans.gameObject;
		}
		// The door object itself is the pivot that ShowInteriors rotates.
		m_RightDoorParent = m_RightDoor;
		
		Transform leftDoorTrans = _parentModelObj.transform.Find("LeftDoor");
		if(leftDoorTrans != null)
		{
			m_LeftDoor = leftDoorTrans.gameObject;
		}
		m_LeftDoorParent = m_LeftDoor;

		UpdatePosition();
		UpdateLayers();

		if(_parentModelObj.GetComponent<LightmapDetails>())
			m_Interior = _parentModelObj.GetComponent<LightmapDetails>().LightmappedObj; 

		CheckAndAddLightmaps();
	}

	public void UpdateLayers()
	{
		NorvanorUtil.SetLayerRecursively(this.gameObject, LayerMask.NameToLayer("Doors"));

		// With option 2 the UpperInterior child goes back to the Default layer after the recursive
		// Doors pass. That child must exist, or accessing its gameObject throws.
		if(Info.OptionNum == 2)
		{
			Transform upperInt = _parentModelObj.transform.Find("UpperInterior");
			upperInt.gameObject.layer = LayerMask.NameToLayer("Default");
		}
	}

	public override void UpdateSize()
	{
		ChangeInterior(Info.InteriorIndex);
	}

	public void UpdatePosition()
	{
		Vector3 pos = transform.localPosition;
		// Only y changes, and only when the unit has a ParentObj; it is placed at the bottom
		// section height, converted from millimetres.
		if(ParentObj != null)
			pos.y = Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor;
		transform.localPosition = pos;
	}

    public override void ShowInteriors(bool open, bool wider)
    {
        m_ShowingInteriors = open;

        if (m_LeftDoorParent != null) {
            // Doors turn to local y of +80 (left) and -80 (right) over one second, and back to 0
            // when closing; wider is ignored.
            iTween.RotateTo(m_LeftDoorParent, iTween.Hash("y", (open? 80f: 0f), "islocal", true, "time", 1f));
        }
        if (m_RightDoorParent != null) {
            iTween.RotateTo(m_RightDoorParent, iTween.Hash("y", (open? -80f: 0f), "islocal", true, "time", 1f));
        }
    }

    /// <summary>
    /// No on-screen button is created for a wall unit.
    /// </summary>
    protected override IEnumerator AddProductBtnUI()
    {
        yield return null;
    }

	public override bool InteractionDisabled
	{
		get
		{
			return m_InteractionDisabled;
		}
		set
		{
			m_InteractionDisabled = value;
		}
	}


	/// <summary>
	/// Loft height updates do nothing for this unit.
	/// </summary>
	public override void UpdateLoftheight()
	{
	}
	public override void UpdateLoftheight(float yScale)
	{
	}

	public override string GetResourceName(bool isExternal=false)
	{
		string resource = string.Empty;
		resource += Info.Width.ToString() + "W";
		resource += "-";
		// Height and depth come from LightmapDetails when the model has it, otherwise from Info.
		// For example, width 900, LmHeight 720, LmDepth 350 and option 2 give "900W-720H-350D_2".
		resource += (_parentModelObj.GetComponent<LightmapDetails>()? _parentModelObj.GetComponent<LightmapDetails>().LmHeight.ToString(): Info.Height.ToString()) + "H";
		resource += "-";
		resource += (_parentModelObj.GetComponent<LightmapDetails>()? _parentModelObj.GetComponent<LightmapDetails>().LmDepth.ToString(): Info.Depth.ToString()) + "D";
		resource += "_";
		resource += Info.OptionNum.ToString();
		
		Debug.Log("LM resource name: " + resource);
		return resource;
	}
}
