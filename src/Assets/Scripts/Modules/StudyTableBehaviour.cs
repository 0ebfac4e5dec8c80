/*
 * Study table product that owns a matching wall unit above it. On Start it loads interior 0 and,
 * if no wall unit is attached, creates one from the StudyWallUnit prefab, copies its size and
 * interior, registers it and reprices the configuration. ChangeInterior swaps the table's interior
 * model for the one InteriorsManager picks, hides its MiddleExterior child, and pushes the width
 * to the loft and wall unit. UpdateSize reruns ChangeInterior and resizes the wall unit.
 * AddProductBtnUI places a tap-and-drag button along the face of the unit, turned to suit the wall
 * it stands on. GetResourceName builds the lightmap resource key.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StudyTableBehaviour : ProductBehaviour {

    /// <summary>
    /// The interior clone currently shown. Each ChangeInterior destroys it and replaces it.
    /// </summary>
    protected GameObject _parentModelObj;

    void Start()
    {
		// This runs before the wall unit check below, so on a fresh table the wall unit width sync
		// in ChangeInterior is skipped here.
		ChangeInterior(0);

		// Unity's object-to-bool test also treats a destroyed wall unit as missing.
		if(!WallUnitModelObj)
		{
			GameObject productObj = Instantiate(Singleton<ProductManager>.Instance.GetProductInfoComponent(ProductInfo.ProductFamily.StudyWallUnit).ModelObject);
			productObj.transform.SetParent( transform, false );
			productObj.SetActive(true);
			WallUnitModelObj = productObj.GetComponent<ProductBehaviour>();
			WallUnitModelObj.ParentObj = gameObject.transform;
			// Width, height, door style and interior index come from this table, with a fixed
			// "Ross~Champagne" finish. The position passed here is replaced with Top on the next
			// line.
			WallUnitModelObj.Info = new ProductInfo(ProductInfo.ProductFamily.StudyWallUnit, Info.Position, Info.DoorStyle, Info.Width, Info.Height, false, false, "Ross~Champagne", Info.InteriorIndex);
			WallUnitModelObj.Info.Position = ProductInfo.ProductPosition.Top;
			WallUnitModelObj.Info.Placement = Info.Placement;
			// UpdateSize calls ChangeInterior again, which now finds the wall unit and gives it
			// this table's width.
			UpdateSize();
			Singleton<ConfigManager>.Instance.RegisterProduct(WallUnitModelObj);
			Singleton<FinishManager>.Instance.ChangeFinish(this);
			Singleton<UsPriceCalculator>.Instance.CalculatePrice();
		}

		Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
    }

	public override void ChangeInterior(int interiorIndex)
	{
		// Stored first, because GetModelDepthPair and GetInteriorSpriteUI are handed this
		// behaviour after the change.
		Info.InteriorIndex = interiorIndex;

		InteriorsManager.ModelDepthPair pair = Singleton<InteriorsManager>.Instance.GetModelDepthPair(this);

		InteriorBtnSprite = Singleton<InteriorsManager>.Instance.GetInteriorSpriteUI(this);

		InteriorDetails intBeh = pair.ParentModelObj.GetComponent<InteriorDetails>();
		if(intBeh != null)
		{
			// OptionNum comes from the chosen prefab and later feeds GetResourceName.
			Info.OptionNum = intBeh.OptionNum;
		}

		Debug.Log("Study table unit game obj: " + pair.ParentModelObj);
		// Destroy runs at the end of the frame, so the old and new interiors both exist until
		// then.
		if(_parentModelObj != null)
			Destroy(_parentModelObj);
		_parentModelObj = Instantiate(pair.ParentModelObj);
		_parentModelObj.transform.SetParent(this.transform, false);

		// The prefab must contain a child named MiddleExterior; otherwise reading gameObject
		// throws.
		GameObject middleExtObj = _parentModelObj.transform.FindChild("MiddleExterior").gameObject;
		middleExtObj.SetActive(false);

		if(LoftObj != null)
			LoftObj.GetComponent<WardrobeLoftBehaviour>().UpdateLoftSize(Info);

		// This also relayers the wall unit child, so its UpdateLayers is called afterwards to
		// restore its own exceptions.
		NorvanorUtil.SetLayerRecursively(this.gameObject, LayerMask.NameToLayer("Doors"));

		if(WallUnitModelObj != null)
		{
			WallUnitModelObj.Info.Width = Info.Width;
			WallUnitModelObj.UpdateSize();
			WallUnitModelObj.GetComponent<StudyWallUnitBehaviour>().UpdateLayers();
		}

		// Set before CheckAndAddLightmaps, which runs with this as the interior.
		m_Interior = _parentModelObj;

		CheckAndAddLightmaps();
	}

	public override void UpdateSize()
	{
		ChangeInterior(Info.InteriorIndex);
		if(WallUnitModelObj != null)
		{
			WallUnitModelObj.Info.Width = Info.Width;
			WallUnitModelObj.UpdateSize();
		}
	}

	/// <summary>
	/// Intentionally empty, so the sliding door position is ignored for this product.
	/// </summary>
	public override void UpdateDoorStyle(ProductInfo.SlidingDoorPosition slidingDoorPos)
	{
	}

	/// <summary>
	/// The open state is stored and forwarded to the wall unit with wider forced to true; the table
	/// itself animates nothing.
	/// </summary>
	public override void ShowInteriors(bool open, bool wider)
	{
		m_ShowingInteriors = open;

		if(WallUnitModelObj)
		{
			WallUnitModelObj.ShowInteriors(m_ShowingInteriors, true);
		}
	}

    protected override IEnumerator AddProductBtnUI()
    {
        // The button and its listeners are created once. Later calls only reposition it.
        if(m_ProductBtnUI == null)
        {
            m_ProductBtnUI = Instantiate(m_ProductBtnPrefab);
            m_ProductBtnUI.SetActive(true);
            m_ProductBtnUI.transform.SetParent(m_ProductBtnCanvas.transform);
            m_ProductBtnUI.transform.SetSiblingIndex(3);
            m_ProductBtnUI.GetComponent<LongPressEventTrigger>().onClick.AddListener(delegate{OnSingleTap();});
            m_ProductBtnUI.GetComponent<LongPressEventTrigger>().onLongPress.AddListener(delegate{OnLongPress();});

            m_ProductBtnUI.GetComponent<Drag3D_UI>().Dragger = GetComponent<Drag3D>();
            // On side walls the drag plane vector becomes Vector3.right.
            if(Info.Placement == ProductInfo.ProductPlacement.Left || Info.Placement == ProductInfo.ProductPlacement.Right)
                GetComponent<Drag3D>().PlaneVector = Vector3.right;
        }

        // Depth is in millimetres and MmToMtFactor converts it to scene units. The button is
        // pushed out from the unit by that depth and turned -90 degrees on the left wall, +90 on
        // the right, or offset along -z on the front.
        if(Info.Placement == ProductInfo.ProductPlacement.Left)
        {
            Vector3 pos = transform.position;
            pos.x += Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
            Vector3 rotY = m_ProductBtnUI.transform.eulerAngles;
            rotY.y = -90;
            m_ProductBtnUI.transform.eulerAngles = rotY;
            
            m_ProductBtnUI.transform.position = pos; 
            (m_ProductBtnUI.transform as RectTransform).sizeDelta = new Vector2((Info.Width) * Singleton<ConfigManager>.Instance.MmToMtFactor, Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor );
        }
        else if(Info.Placement == ProductInfo.ProductPlacement.Front)
        {
            Vector3 pos = transform.position;
            pos.z -= Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
            
            m_ProductBtnUI.transform.position = pos;
            (m_ProductBtnUI.transform as RectTransform).sizeDelta = new Vector2((Info.Width) * Singleton<ConfigManager>.Instance.MmToMtFactor, Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor );
        }
        else if(Info.Placement == ProductInfo.ProductPlacement.Right)
        {
            Vector3 pos = transform.position;
            pos.x -= Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
            Vector3 rotY = m_ProductBtnUI.transform.eulerAngles;
            rotY.y = 90;
            m_ProductBtnUI.transform.eulerAngles = rotY;
            
            m_ProductBtnUI.transform.position = pos; 
            (m_ProductBtnUI.transform as RectTransform).sizeDelta = new Vector2((Info.Width) * Singleton<ConfigManager>.Instance.MmToMtFactor, Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor );
        }
        // One end-of-frame wait ends the coroutine.
        yield return new WaitForEndOfFrame();
    }


	/// <summary>
	/// Key format is {Width}W-{Depth}D_{OptionNum}; for example, width 900, depth 600 and option 2
	/// give "900W-600D_2". isExternal is not used.
	/// </summary>
	public override string GetResourceName(bool isExternal=false)
	{
		string resource = string.Empty;
		resource += Info.Width.ToString() + "W";
		resource += "-"; 
		resource += Info.Depth.ToString() + "D";
		resource += "_";
		resource += Info.OptionNum.ToString();
		
		Debug.Log("LM resource name: " + resource);
		return resource;
	}

	protected override void UpdateInteriorMaterial(UnityEngine.Material finishMaterial, bool isPrimaryFinish)
	{
		// The primary flag selects Finish or Finish2. Only dark interior finishes are changed:
		// "Tenerey~Chocolate" gets an albedo colour and smoothness, any other dark finish gets
		// emission and smoothness, and light finishes keep the material unchanged.
		string finish = isPrimaryFinish? Info.Finish: Info.Finish2;
		if(Singleton<FinishMapping>.Instance.IsInteriorDark(finish))
		{
			if(finish != "Tenerey~Chocolate")
			{
				finishMaterial.SetColor("_EmissionColor", Singleton<FinishMapping>.Instance.GetEmissionColor(finish));
				finishMaterial.SetFloat("_Glossiness", Singleton<FinishMapping>.Instance.GetSmoothnessValue(finish));
			}
			else
			{
				Color albedo = Singleton<FinishMapping>.Instance.GetAlbedoColor(finish);
				finishMaterial.color = albedo;
				finishMaterial.SetFloat("_Glossiness", Singleton<FinishMapping>.Instance.GetSmoothnessValue(finish));
			}
		}
	}
}
