/*
 * Defines a TV unit product that rebuilds its bottom model from InteriorsManager whenever its
 * interior or size changes. On its first Start it creates and registers a wall unit child that
 * follows its width. A rebuild records the option number, swaps the model clone, sets layers, then
 * refreshes lightmaps and shadows, because the lightmap resource name is built from the option
 * number and dimensions. It also places its tap and drag button against the wall it stands on.
 */
using UnityEngine;
using System.Collections;


public class TVUnitBehaviour : ProductBehaviour
{
	protected GameObject _parentModelObj;
	/// <summary>
	/// Shadow X scale per millimetre of width: a width of 1050 gives 1050 × 0.0016761905 ≈ 1.76.
	/// </summary>
	private float m_ShadowWidthFactor = 0.0016761905f;

	public override void Start ()
	{
		ChangeInterior (0);

		// Runs only while no wall unit exists yet. The new one takes this unit's width, door
		// style, interior index and placement, sits at Top, and gets ParentObj set so its
		// UpdatePosition lifts it.
		if (WallUnitModelObj == null)
		{
			// create wall unit
			var clone = Instantiate (Singleton<ProductManager>.Instance.GetProductInfoComponent(ProductInfo.ProductFamily.WallUnit).ModelObject);
			clone.transform.SetParent (transform, false);
			clone.SetActive (true);
			WallUnitModelObj = clone.GetComponent<ProductBehaviour> ();
			WallUnitModelObj.ParentObj = transform;
			WallUnitModelObj.Info = new ProductInfo (ProductInfo.ProductFamily.WallUnit, Info.Position, Info.DoorStyle, Info.Width, 300, false, false, "Ross~Champagne", Info.InteriorIndex);
			WallUnitModelObj.Info.Position = ProductInfo.ProductPosition.Top;
			WallUnitModelObj.Info.Placement = Info.Placement;
			// UpdateSize rebuilds this unit and pushes its width to the wall unit before
			// registration, finish change and price calculation see it.
			UpdateSize ();
			Singleton<ConfigManager>.Instance.RegisterProduct(WallUnitModelObj);
			Singleton<FinishManager>.Instance.ChangeFinish (this);
			Singleton<UsPriceCalculator>.Instance.CalculatePrice ();
		}

		Singleton<DimsManager>.Instance.ShowDims (Singleton<DimsManager>.Instance.ShowingDims);
	}

	void ChangeTopInterior(int interiorIndex)
	{
		Info.InteriorIndex = interiorIndex;

		var modelDepthPair = Singleton<InteriorsManager>.Instance.GetModelDepthPair (this);

		NorvanorUtil.SetLayerRecursively (gameObject, LayerMask.NameToLayer ("Doors"));
	}

	void ChangeBtmInterior(int interiorIndex)
	{
		Info.InteriorIndex = interiorIndex;

		var modelDepthPair = Singleton<InteriorsManager>.Instance.GetModelDepthPair (this);

		InteriorBtnSprite = Singleton<InteriorsManager>.Instance.GetInteriorSpriteUI (this);

		var interiorDetails = modelDepthPair.ParentModelObj.GetComponent<InteriorDetails>();
		if (interiorDetails != null)
		{
			// GetResourceName reads OptionNum, so it must be set before CheckAndAddLightmaps. A
			// model without InteriorDetails keeps the previous value.
			Info.OptionNum = interiorDetails.OptionNum;
		}
		Debug.Log ("Tv-Unit game obj: " + modelDepthPair.ParentModelObj);

		// The previous clone is removed so that only one model hangs under this unit.
		if (_parentModelObj != null)
			Destroy (_parentModelObj);
		_parentModelObj = Instantiate (modelDepthPair.ParentModelObj);
		_parentModelObj.transform.SetParent (transform, false);

		if (LoftObj != null)
		{
			LoftObj.GetComponent<WardrobeLoftBehaviour> ().UpdateLoftSize (Info);
		}

		// The whole hierarchy goes to Doors first and the interior child goes back to Default
		// afterwards. Reversing the order would overwrite the interior's layer.
		NorvanorUtil.SetLayerRecursively (gameObject, LayerMask.NameToLayer ("Doors"));

		Transform interior = _parentModelObj.transform.Find ("interior");
		if (interior != null)
		{
			NorvanorUtil.SetLayerRecursively (interior.gameObject, LayerMask.NameToLayer ("Default"));
			m_Interior = interior.gameObject;
		}

		// add lightmap details
		CheckAndAddLightmaps();
		// Call shadow update.
		UpdateShadows ();


	}

	public override void CheckAndAddLightmaps()
	{
		// An offset index of 0 means this unit is not yet known to LightmapsManager, so it is
		// added; otherwise its entry is updated.
		if (LMInfoOffsetIndex == 0)
			Singleton<LightmapsManager>.Instance.AddLightmap(this);
		else
			Singleton<LightmapsManager>.Instance.UpdateLightmap(this);

		string productType = Info.Family.ToString();

		string fileName = "LMPrefabs/" + productType + "/" + GetResourceName() + "_saved_LMInfo";
		Debug.Log ("LMprefab path: " + fileName);
		var lmInfoComp = Resources.Load<LmInfoComp>(fileName);

		// change lightmapinfo here.
		if (m_Interior != null && lmInfoComp != null)
		{
			LmInfoComp lmInfoCompInt = null;
			// destroy existing
			DestroyImmediate(m_Interior.GetComponent<LmInfoComp>());
			lmInfoCompInt = m_Interior.AddComponent<LmInfoComp>();

			string fileNameExt = "LMPrefabs/" + productType + "/" + GetResourceName(true) + "_saved_LMInfo";
			Debug.Log ("LMprefab path: " + fileNameExt);
			var lmInfoCompExt = Resources.Load<LmInfoComp>(fileNameExt);
			LmInfoComp lmInfoCompExtCloned = null;
			DestroyImmediate(_parentModelObj.GetComponent<LmInfoComp>());
			lmInfoCompExtCloned = _parentModelObj.AddComponent<LmInfoComp>();
			if (lmInfoCompExt != null)
				lmInfoCompExt.CopyTo(lmInfoCompExtCloned);
			lmInfoCompExtCloned.LmIndexOffset = LMInfoOffsetIndex_Ext;
			lmInfoCompExtCloned.Apply();
			lmInfoComp.CopyTo(lmInfoCompInt);
			lmInfoCompInt.LmIndexOffset = LMInfoOffsetIndex;
			lmInfoCompInt.Apply();
		}
	}

	public override void ChangeInterior(int interiorIndex)
	{
		ChangeBtmInterior (interiorIndex);
	}


	public override void UpdateSize()
	{
		ChangeInterior(Info.InteriorIndex);
		if (WallUnitModelObj != null)
		{
			WallUnitModelObj.Info.Width = Info.Width;
			WallUnitModelObj.UpdateSize();
		}
	}

	public override void UpdateDoorStyle(ProductInfo.SlidingDoorPosition slidingDoorPos)
	{
	}

	/// <summary>
	/// Only records the flag and forwards it to the wall unit with wider set to true; the bottom
	/// unit animates nothing here.
	/// </summary>
	public override void ShowInteriors (bool open, bool wider)
	{
		m_ShowingInteriors = open;
	
		if (WallUnitModelObj)
		{
			WallUnitModelObj.ShowInteriors (m_ShowingInteriors, true);
		}
	}

	/// <summary>
	/// The button is created and wired to tap, long press and drag only once, while the positioning
	/// below runs on every call.
	/// </summary>
	protected override IEnumerator AddProductBtnUI()
	{
		if (m_ProductBtnUI == null)
		{
			m_ProductBtnUI = Instantiate (m_ProductBtnPrefab);
			m_ProductBtnUI.SetActive (true);

			// make child
			m_ProductBtnUI.transform.SetParent (m_ProductBtnCanvas.transform, true);
			m_ProductBtnUI.transform.SetSiblingIndex (3);
			m_ProductBtnUI.GetComponent<LongPressEventTrigger> ().onClick.AddListener (delegate
				{
					OnSingleTap ();
				});
			m_ProductBtnUI.GetComponent<LongPressEventTrigger> ().onLongPress.AddListener (delegate
				{
					OnLongPress ();
				});

			m_ProductBtnUI.GetComponent<Drag3D_UI> ().Dragger = GetComponent<Drag3D> ();
			if (Info.Placement == ProductInfo.ProductPlacement.Left || Info.Placement == ProductInfo.ProductPlacement.Right)
				GetComponent<Drag3D>().PlaneVector = Vector3.right;
		}

		// The button is moved from the unit by its depth and turned by placement: Left adds to x
		// and sets -90°, Front subtracts from z, Right subtracts from x and sets 90°. Its size is
		// width × bottom section height, with millimetres scaled by MmToMtFactor.
		if (Info.Placement == ProductInfo.ProductPlacement.Left)
		{
			var pos = transform.position;
			pos.x += Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
			Vector3 rotY = m_ProductBtnUI.transform.eulerAngles;
			rotY.y = -90;
			m_ProductBtnUI.transform.eulerAngles = rotY;
			m_ProductBtnUI.transform.position = pos;
			(m_ProductBtnUI.transform as RectTransform).sizeDelta = new Vector2 (Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor, Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor);
		}
		else if (Info.Placement == ProductInfo.ProductPlacement.Front)
		{
			var pos = transform.position;
			pos.z -= Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
			m_ProductBtnUI.transform.position = pos;
			(m_ProductBtnUI.transform as RectTransform).sizeDelta = new Vector2 (Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor, Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor);
		}
		else if (Info.Placement == ProductInfo.ProductPlacement.Right)
		{
			var pos = transform.position;
			pos.x -= Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
			Vector3 rotY = m_ProductBtnUI.transform.eulerAngles;
			rotY.y = 90;
			m_ProductBtnUI.transform.eulerAngles = rotY;
			m_ProductBtnUI.transform.position = pos;
			(m_ProductBtnUI.transform as RectTransform).sizeDelta = new Vector2 (Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor, Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor);
		}
		yield return new WaitForEndOfFrame ();
	}

	protected override void UpdateShadows()
	{
		// call parents shadow function.
		base.UpdateShadows ();
		// A height of exactly 600 gives 0.93; any other height gives 1.08.
		var yFactor = Info.Height == 600f ? 0.93f : 1.08f;
		m_WallShadow.localScale = new Vector3 (Info.Width * m_ShadowWidthFactor, yFactor, 1f);
	}

	/// <summary>
	/// Example: Width 1200, Height 600, Depth 450 and OptionNum 2 give "1200W-600H-450D_2", or
	/// "1200W-600H-450D_Ext2" when isExternal is true.
	/// </summary>
	public override string GetResourceName(bool isExternal = false)
	{
		string resName = string.Empty;
		resName += Info.Width.ToString () + "W";
		resName += "-";

		resName += Info.Height.ToString () + "H";
		resName += "-";

		resName += Info.Depth.ToString () + "D";
		resName += "_";

		if (isExternal)
			resName += "Ext";
		resName += Info.OptionNum.ToString();

		Debug.Log ("LM resource name: " + resName);

		return resName;
	}
}
