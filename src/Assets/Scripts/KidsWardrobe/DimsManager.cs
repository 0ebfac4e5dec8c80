/*
 * Builds and tears down the dimension labels for the wardrobe units on the left, front and right
 * walls and for the room. ShowDims uses the current selection to decide which label sets to show.
 * ShowExteriorDims and ShowRoomDims each destroy their old labels and, when asked, create new
 * prefabs. Each new label is placed from the wall transforms and sized from ConfigManager or
 * RoomResize values, which are handed to its DimsHandler. Start creates the lists and hides
 * everything; Refresh and RefreshWithWait rebuild from the stored show flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dims manager.
/// </summary>
public class DimsManager : Singleton<DimsManager>
{
	[SerializeField]
	protected RectTransform m_DimParent;
	[SerializeField]
	protected Transform m_WardrobeParent;
	[SerializeField]
	protected Transform m_LeftWallParent;
	[SerializeField]
	protected Transform m_FrontWallParent;
	[SerializeField]
	protected Transform m_RightWallParent;
	[SerializeField]
	protected Vector3 m_TopModuleOffset;
	[SerializeField]
	protected GameObject m_DimPrefab;
	[SerializeField]
	protected GameObject m_RoomDimPrefab;
	[SerializeField]
	protected Transform m_RoomDimsCanvas;

	/// <summary>
	/// Labels currently shown; the lists are created in Start, and the null checks below let the
	/// Show methods run before Start.
	/// </summary>
	protected List<GameObject> m_DimsList;
	protected List<GameObject> m_RoomDimsList;
	protected bool m_ShowingDims;

	protected Vector2 m_Dimensions = new Vector2();
	public bool ShowingDims
	{
		get
		{
			return m_ShowingDims;
		}
	}

	/// <summary>
	/// Recomputed on every read from the current config totals.
	/// </summary>
	public Vector2 Dimensions
	{
		get
		{
			ComputeDimensions();
			return m_Dimensions;
		}
	}

	void Start()
	{
		m_DimsList = new List<GameObject>();
		m_RoomDimsList = new List<GameObject>();
		ShowDims(false);
	}

    /// <summary>
    /// Width is the larger of the front bottom and front top totals; height is the bottom section
    /// height only.
    /// </summary>
    public void ComputeDimensions()
	{
        // Get our total width
        m_Dimensions.x = Mathf.Max(ConfigManager.Instance.TotalWidthFrontBottom,ConfigManager.Instance.TotalWidthFrontTop) ;
		// Get our total height of our bottom

		m_Dimensions.y = ConfigManager.Instance.BottomSectionHeight;
	}

	/// <summary>
	/// Coroutine: it runs only when started with StartCoroutine, then rebuilds the labels after the
	/// delay in seconds.
	/// </summary>
	public IEnumerator RefreshWithWait(float time)
	{
		yield return new WaitForSeconds(time);
		Refresh();
	}

	public void Refresh()
	{
		ShowDims(m_ShowingDims);
	}

	public void ShowDims(bool show)
	{
		m_ShowingDims = show;
		if(m_ShowingDims)
		{
			// With nothing selected, exterior labels appear only while not all interiors are
			// shown; room labels appear either way.
			if(InteractionManager.Instance.CurrentSelectedProduct == null)
			{
				if(!ProductManager.Instance.ShowingAllInteriors)
				{
					ShowExteriorDims(true);
				}
				else
				{
					ShowExteriorDims(false);
				}

				ShowRoomDims(true);
			}
			else
			{
				// With a product selected, only room labels are kept and the product shows its
				// interiors.
				ShowExteriorDims(false);
				ShowRoomDims(true);
				InteractionManager.Instance.CurrentSelectedProduct.ShowInteriors(true, true);
			}
		}
		else
		{
			ShowExteriorDims(false);
			ShowRoomDims(false);
		}
	}

	public void ShowExteriorDims(bool show) 
	{
		
		// Old labels are destroyed on every call, so repeated calls do not stack duplicates.
		if(m_DimsList != null)
		{
			foreach(GameObject g in m_DimsList)
			{
				Destroy(g);
			}
			m_DimsList.Clear();
		}

		if(show)
		{
			// Left Bottom
			if(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Left).Length > 0)
			{
				// Each of the six wall and row combinations gets a label only when ConfigManager
				// lists products there.
				GameObject g = Instantiate(m_DimPrefab);
				// Left-wall labels sit one unit depth out from the left wall and turn -90 degrees
				// about y; the bottom one measures the wider of the left bottom and top runs.
				Vector3 leftBottomDimPos = new Vector3(m_LeftWallParent.localPosition.x + ConfigManager.Instance.CurrentDepth * ConfigManager.Instance.MmToMtFactor, 
				                                       0, 
				                                       m_LeftWallParent.localPosition.z);
				g.transform.SetParent(m_WardrobeParent);
				g.transform.localPosition = leftBottomDimPos;
				g.transform.localEulerAngles = new Vector3(0, -90, 0);
                Vector2 dim = new Vector2(Mathf.Max(ConfigManager.Instance.TotalWidthLeftBottom,
                                                    ConfigManager.Instance.TotalWidthLeftTop), 
                                          ConfigManager.Instance.BottomSectionHeight);

				g.GetComponent<DimsHandler>().SetDimensions(dim);
				m_DimsList.Add(g);
			}
			// Left Top
			if(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Left).Length > 0)
			{
				GameObject g = Instantiate(m_DimPrefab);
				ProductBehaviour[] products = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Left);
				// Top labels start at the bottom section height; their height is MinLoftHeight
				// times the first top product's y scale, and the list is non-empty here.
				Vector3 leftTopDimPos = new Vector3(m_LeftWallParent.localPosition.x + ConfigManager.Instance.CurrentDepth * ConfigManager.Instance.MmToMtFactor, 
				                                    ConfigManager.Instance.BottomSectionHeight * ConfigManager.Instance.MmToMtFactor, 
				                                    m_LeftWallParent.localPosition.z);
				g.transform.SetParent(m_WardrobeParent);
				g.transform.localPosition = leftTopDimPos;
				g.transform.localEulerAngles = new Vector3(0, -90, 0);
                // The top label uses the left top width alone, unlike the bottom label's maximum.
                Vector2 dim = new Vector2(ConfigManager.Instance.TotalWidthLeftTop,
                                          ConfigManager.Instance.MinLoftHeight * products[0].transform.localScale.y);

				g.GetComponent<DimsHandler>().SetDimensions(dim);
				m_DimsList.Add(g);
			}
			// Front Bottom
			if(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Front).Length > 0)
			{
				GameObject g = Instantiate(m_DimPrefab);
				// Front labels default to the middle of the front run, one depth out from the
				// wall; a left anchor moves them to the run's far end, a right anchor to the wall
				// origin.
				Vector3 frontBottomDimPos = new Vector3(m_FrontWallParent.localPosition.x + ConfigManager.Instance.TotalWidthFront * ConfigManager.Instance.MmToMtFactor * 0.5f, 
				                                        0, 
				                                        m_FrontWallParent.localPosition.z - ConfigManager.Instance.CurrentDepth * ConfigManager.Instance.MmToMtFactor);

                if (Singleton<RoomResize>.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left)
                {
                    frontBottomDimPos.x = m_FrontWallParent.localPosition.x + ConfigManager.Instance.TotalWidthFront * ConfigManager.Instance.MmToMtFactor; 
                }
                else if(Singleton<RoomResize>.Instance.FrontWallAnchor == RoomResize.WallAnchor.Right)
                {
                    frontBottomDimPos.x = m_FrontWallParent.localPosition.x;
                }
				g.transform.SetParent(m_WardrobeParent);
				g.transform.localPosition = frontBottomDimPos;
                Vector2 dim = new Vector2(ConfigManager.Instance.TotalWidthFront,
                                          ConfigManager.Instance.BottomSectionHeight);

				g.GetComponent<DimsHandler>().SetDimensions(dim);
				m_DimsList.Add(g);
			}
			// Front Top
			if(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Front).Length > 0)
			{
				GameObject g = Instantiate(m_DimPrefab);
				ProductBehaviour[] products = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Front);
				Vector3 frontTopDimPos = new Vector3(m_FrontWallParent.localPosition.x + ConfigManager.Instance.TotalWidthFront * ConfigManager.Instance.MmToMtFactor * 0.5f, 
				                                     ConfigManager.Instance.BottomSectionHeight * ConfigManager.Instance.MmToMtFactor, 
				                                     m_FrontWallParent.localPosition.z - ConfigManager.Instance.CurrentDepth * ConfigManager.Instance.MmToMtFactor);

                if (Singleton<RoomResize>.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left)
                {
                    frontTopDimPos.x = m_FrontWallParent.localPosition.x + ConfigManager.Instance.TotalWidthFront * ConfigManager.Instance.MmToMtFactor; 
                }
                else if(Singleton<RoomResize>.Instance.FrontWallAnchor == RoomResize.WallAnchor.Right)
                {
                    frontTopDimPos.x = m_FrontWallParent.localPosition.x;
                }
				g.transform.SetParent(m_WardrobeParent);
				g.transform.localPosition = frontTopDimPos;
                Vector2 dim = new Vector2(ConfigManager.Instance.TotalWidthFront,
                                          ConfigManager.Instance.MinLoftHeight * products[0].transform.localScale.y);
				g.GetComponent<DimsHandler>().SetDimensions(dim);
				m_DimsList.Add(g);
			}
			//Right Bottom
			if(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Right).Length > 0)
			{
				GameObject g = Instantiate(m_DimPrefab);
                // Right-wall labels sit one depth in from the right wall, shifted back along z by
                // the wider of the right bottom and top runs, and turn +90 degrees about y.
                float maxWidth = Mathf.Max(ConfigManager.Instance.TotalWidthRightBottom,
                                           ConfigManager.Instance.TotalWidthRightTop);

				Vector3 RightBottomDimPos = new Vector3(m_RightWallParent.localPosition.x - ConfigManager.Instance.CurrentDepth * ConfigManager.Instance.MmToMtFactor, 
				                                        0, 
                                                        m_RightWallParent.localPosition.z - maxWidth * ConfigManager.Instance.MmToMtFactor);


				g.transform.SetParent(m_WardrobeParent);
				g.transform.localPosition = RightBottomDimPos;
				g.transform.localEulerAngles = new Vector3(0, 90, 0);
                Vector2 dim = new Vector2(Mathf.Max(ConfigManager.Instance.TotalWidthRightBottom,
                                                    ConfigManager.Instance.TotalWidthRightTop),
                                          ConfigManager.Instance.BottomSectionHeight);

				g.GetComponent<DimsHandler>().SetDimensions(dim);
				m_DimsList.Add(g);
			}
			// Right Top
			if(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Right).Length > 0)
			{
				GameObject g = Instantiate(m_DimPrefab);
				ProductBehaviour[] products = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Right);
                float maxWidth = Mathf.Max(ConfigManager.Instance.TotalWidthRightBottom,
                                           ConfigManager.Instance.TotalWidthRightTop);


				Vector3 rightTopDimPos = new Vector3(m_RightWallParent.localPosition.x - ConfigManager.Instance.CurrentDepth * ConfigManager.Instance.MmToMtFactor, 
				                                     ConfigManager.Instance.BottomSectionHeight * ConfigManager.Instance.MmToMtFactor, 
                                                     m_RightWallParent.localPosition.z - maxWidth * ConfigManager.Instance.MmToMtFactor);
				g.transform.SetParent(m_WardrobeParent);
				g.transform.localPosition = rightTopDimPos;
				g.transform.localEulerAngles = new Vector3(0, 90, 0);
				// As on the left, the top label width is the right top total alone.
				Vector2 dim = new Vector2(ConfigManager.Instance.TotalWidthRightTop,
				                          ConfigManager.Instance.MinLoftHeight * products[0].transform.localScale.y);

				g.GetComponent<DimsHandler>().SetDimensions(dim);
				m_DimsList.Add(g);
			}
		}
	}

	public void ShowRoomDims(bool show)
	{
		if(m_RoomDimsList != null)
		{
			foreach(GameObject g in m_RoomDimsList)
			{
				Destroy(g);
			}
			m_RoomDimsList.Clear();
		}

		if(show) {
			// Three room labels: at (+W/2, 0, +L/2) showing width by height, at (-W/2, 0, +L/2)
			// turned -90 showing length by height, and at (+W/2, 0, -L/2) turned 90 showing length
			// by height, with W and L the room sizes times the config factor.
			GameObject g = Instantiate(m_RoomDimPrefab);
			g.transform.SetParent(m_RoomDimsCanvas);
			float z = Singleton<RoomResize>.Instance.NewLength * ConfigManager.Instance.MmToMtFactor * 0.5f;
			Vector3 pos = new Vector3(Singleton<RoomResize>.Instance.NewWidth * ConfigManager.Instance.MmToMtFactor * 0.5f, 0, z);
			// The point is built in world space and converted into the canvas's local space,
			// because it is applied as localPosition under the canvas.
			pos = m_RoomDimsCanvas.InverseTransformPoint(pos);
			g.transform.localPosition = pos;
			Vector2 dim = new Vector2(Singleton<RoomResize>.Instance.NewWidth, Singleton<RoomResize>.Instance.NewHeight);
			// Only the label on the wall the camera faces shows its vertical dimension: Front
			// here, then Left and Right for the next two.
			g.GetComponent<DimsHandler>().SetDimensions(dim, Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front);
			m_RoomDimsList.Add(g);

			g = Instantiate(m_RoomDimPrefab);
			g.transform.SetParent(m_RoomDimsCanvas);
			z = Singleton<RoomResize>.Instance.NewLength * ConfigManager.Instance.MmToMtFactor * 0.5f;
			pos = new Vector3(-Singleton<RoomResize>.Instance.NewWidth * ConfigManager.Instance.MmToMtFactor * 0.5f, 0, z);
			pos = m_RoomDimsCanvas.InverseTransformPoint(pos);
			g.transform.localPosition = pos;
			g.transform.localEulerAngles = new Vector3(0, -90, 0);
			dim = new Vector2(Singleton<RoomResize>.Instance.NewLength, Singleton<RoomResize>.Instance.NewHeight);
			g.GetComponent<DimsHandler>().SetDimensions(dim, Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left);
			m_RoomDimsList.Add(g);

			g = Instantiate(m_RoomDimPrefab);
			g.transform.SetParent(m_RoomDimsCanvas);
			z = -Singleton<RoomResize>.Instance.NewLength * ConfigManager.Instance.MmToMtFactor * 0.5f;
			pos = new Vector3(Singleton<RoomResize>.Instance.NewWidth * ConfigManager.Instance.MmToMtFactor * 0.5f, 0, z);
			pos = m_RoomDimsCanvas.InverseTransformPoint(pos);
			g.transform.localPosition = pos;
			g.transform.localEulerAngles = new Vector3(0, 90, 0);
			dim = new Vector2(Singleton<RoomResize>.Instance.NewLength, Singleton<RoomResize>.Instance.NewHeight);
			g.GetComponent<DimsHandler>().SetDimensions(dim, Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right);
			m_RoomDimsList.Add(g);
		}
	}
}
