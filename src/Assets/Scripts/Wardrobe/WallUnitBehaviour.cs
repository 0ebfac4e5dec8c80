/*
 * Defines a wall unit that sits above a TV unit. Each interior or size change replaces its model
 * with a fresh clone turned 180° about Y, finds the door children, lifts the unit above the bottom
 * section and refreshes lightmaps. The doors found here are the ones ShowInteriors swings.
 */
using UnityEngine;
using System.Collections;

public class WallUnitBehaviour : ProductBehaviour
{
	protected GameObject _parentModelObj;

	/// <summary>
	/// Left empty: setup is driven by the TV unit that creates this one and calls UpdateSize.
	/// </summary>
	public override void Start ()
	{
	}

	public override void ChangeInterior(int interiorIndex)
	{
		Info.InteriorIndex = interiorIndex;

		var modelDepthPair = Singleton<InteriorsManager>.Instance.GetModelDepthPair (this);
		Debug.Log ("Wall game obj: " + modelDepthPair.ParentModelObj);

		// OptionNum is set before CheckAndAddLightmaps because GetResourceName builds the lightmap
		// name from it.
		var interiorDetails = modelDepthPair.ParentModelObj.GetComponent<InteriorDetails>();
		if (interiorDetails != null)
		{
			Info.OptionNum = interiorDetails.OptionNum;
		}

		if (_parentModelObj != null)
			Destroy (_parentModelObj);
		_parentModelObj = Instantiate (modelDepthPair.ParentModelObj);
		_parentModelObj.transform.SetParent (transform, false);
		_parentModelObj.transform.localEulerAngles = new Vector3 (0, 180, 0);

		Transform rightDoor = _parentModelObj.transform.Find ("RightDoor");
		if (rightDoor != null)
		{
			m_RightDoor = rightDoor.gameObject;
		}
		// The door object itself serves as the rotation target for ShowInteriors.
		m_RightDoorParent = m_RightDoor;

		Transform leftDoor = _parentModelObj.transform.Find ("LeftDoor");
		if (leftDoor != null)
		{
			m_LeftDoor = leftDoor.gameObject;
		}
		m_LeftDoorParent = m_LeftDoor;

		UpdatePosition ();

		NorvanorUtil.SetLayerRecursively (gameObject, LayerMask.NameToLayer ("Doors"));

		if(_parentModelObj.GetComponent<LightmapDetails>())
		{
			m_Interior = _parentModelObj.GetComponent<LightmapDetails>().LightmappedObj;
		}

		// add lightmap details
		CheckAndAddLightmaps();

	}

	public override void UpdateSize()
	{
		ChangeInterior(Info.InteriorIndex);
	}

	public void UpdatePosition()
	{
		var localpos = transform.localPosition;
		// Applies only to a unit with a parent: y becomes the bottom section height converted by
		// MmToMtFactor, while x and z are kept.
		if (ParentObj != null)
		{
			localpos.y = Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor;
		}
		transform.localPosition = localpos;
	}

	public override void ShowInteriors (bool open, bool wider)
	{
		m_ShowingInteriors = open;

		if (m_LeftDoorParent != null)
		{
			// Opening rotates each door about its local X to -80° over one second, and closing
			// returns it to 0. The wider argument is not used.
			iTween.RotateTo (m_LeftDoorParent, iTween.Hash ("x", open ? -80f : 0f, "islocal", true, "time", 1f));
		}
		if (m_RightDoorParent != null)
		{
			iTween.RotateTo (m_RightDoorParent, iTween.Hash ("x", open ? -80f : 0f, "islocal", true, "time", 1f));
		}
	}

	protected override IEnumerator AddProductBtnUI()
	{
		yield return null;
	}

	public override bool InteractionDisabled
	{
		set
		{
			m_InteractionDisabled = value;
		}
		get
		{
			return m_InteractionDisabled;
		}
	}

	public override void UpdateLoftheight()
	{

	}

	public override void UpdateLoftheight(float yScale)
	{

	}

	/// <summary>
	/// Example: width 900 and OptionNum 3 give "900W_3"; isExternal has no effect.
	/// </summary>
	public override string GetResourceName(bool isExternal = false)
	{
		string resName = string.Empty;
		resName += Info.Width.ToString () + "W";
		resName += "_";
		resName += Info.OptionNum.ToString();

		Debug.LogWarning ("LM resource name: " + resName);

		return resName;
	}
}
