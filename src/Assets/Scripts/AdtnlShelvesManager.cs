/*
 * Runs the add-shelf and delete-shelf workflow for the product currently selected in
 * InteractionManager. AddShelf opens the product's doors and attaches an AdtnlShelvesInfo the
 * first time, deciding then whether the interior has two shelf columns. It then shows the slot
 * markers, points the single draggable shelf at the product and activates it. FixShelf ends a drag
 * in progress by simulating a button release. DeleteShelf frees a slot, rebuilds the markers and
 * reprices. The serialized prefabs, material, colour and width offset are read through the
 * properties by AdtnlShelvesInfo and AdtnlShelfDrag.
 */
using UnityEngine;

public class AdtnlShelvesManager : Singleton<AdtnlShelvesManager> 
{
	[SerializeField]
	protected GameObject m_DraggableShelf;

	protected ProductBehaviour firstSecWOMirror;

	[SerializeField]
	protected GameObject m_AdntlShelfIndicator;

	[SerializeField]
	protected Material    m_AdntlShelfIndicatorSplitMat;

	[SerializeField]
	protected GameObject m_AdntlShelfDelete;
	
	[SerializeField]
	protected Color m_ActiveShelfColor;

	[SerializeField]
	protected float m_WidthOffset = 0.04f;

	public ProductBehaviour FirstSecWOMirror{ get{ return firstSecWOMirror; } }

	/// <summary>
	/// The draggable shelf being active means a placement is underway: AddShelf refuses to start a
	/// second one, and FixShelf only acts while it is true.
	/// </summary>
	public bool ShelfActive{ get{ return m_DraggableShelf.activeSelf; } } 

	public GameObject AdntlShelfIndicator{ get{ return m_AdntlShelfIndicator; } } 

	public Material AdntlShelfIndicatorSplitMat{ get{ return m_AdntlShelfIndicatorSplitMat; } } 

	public Color ActiveShelfColor{ get{ return m_ActiveShelfColor; } }

	public GameObject AdntlShelfDelete { get{ return m_AdntlShelfDelete; } }

	public float WidthOffset{ get{ return m_WidthOffset; } }
	
	public void AddShelf()
	{
		if(ShelfActive) return;

		ProductBehaviour product = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;

		// Two-door wardrobes with interior index 2 are rejected before any shelf component is
		// attached.
		if(product.Info.Family == ProductInfo.ProductFamily.Wardrobe && product.Info.InteriorIndex == 2 && product.Info.TwoDoor)
		{
			Singleton<DlgManager>.Instance.ShowMessage(string.Empty, "Shelves are not allowed on this interior", null);
			return;
		}

		product.ShowInteriors(true, true);

		AdtnlShelvesInfo adtnlShelvesInfo = product.GetComponent<AdtnlShelvesInfo>();
		// The component is created once per product, so the split decision below is made only at
		// creation and persists with it.
		if(adtnlShelvesInfo == null)
		{
			adtnlShelvesInfo = product.gameObject.AddComponent<AdtnlShelvesInfo>();

			// For the listed two-door wardrobe interiors and two-door kids wardrobe options, the
			// section gets left and right columns, which doubles the slot count.
			if(product.Info.Family == ProductInfo.ProductFamily.Wardrobe)
			{
				if(product.Info.TwoDoor)
				{
					if(product.Info.InteriorIndex == 2 || product.Info.InteriorIndex == 4)
					{
						adtnlShelvesInfo.VerticallySplit = true;
					}
				}
			}
			else if(product.Info.Family == ProductInfo.ProductFamily.KidsWardrobe)
			{
				if(product.Info.TwoDoor)
				{
					if(product.Info.OptionNum == 0 || product.Info.OptionNum == 2 || product.Info.OptionNum == 4)
					{
						adtnlShelvesInfo.VerticallySplit = true;
					}
				}
			}
			
			adtnlShelvesInfo.ShowAvailableSpaces();
		}
		
		// CanAddShelves builds the slot lists if needed and is true while any slot is free.
		if(adtnlShelvesInfo.CanAddShelves)
		{
			adtnlShelvesInfo.ShowAvailableSpaces();

			// Setting SectionOver sizes, orients and positions the draggable shelf from this
			// product; it must run before Reset, which reads the product's forward direction.
			m_DraggableShelf.GetComponent<AdtnlShelfDrag>().SectionOver = product;
			
			Debug.Log("Adtnl pos: " + m_DraggableShelf.transform.position);
			m_DraggableShelf.SetActive(true);
			m_DraggableShelf.transform.SetAsLastSibling();
			m_DraggableShelf.GetComponent<AdtnlShelfDrag>().Reset();

			// The interiors panel stays hidden during placement; AdtnlShelfDrag passes false here
			// once the shelf is dropped.
			Singleton<GUIManager>.Instance.HideInteriorsPanel(true);
		}
		else
		{
			Debug.LogWarning("No more additional shelves can be added");
			Singleton<DlgManager>.Instance.ShowMessage("Adding Shelf", "No more additional shelves can be added.\nYou can remove shelves and add them", null);
			adtnlShelvesInfo.ShowAvailableSpaces();
		}
	}

	public void FixShelf()
	{
		if(ShelfActive)
		{
			m_DraggableShelf.GetComponent<AdtnlShelfDrag>().OnMouseBtnPressed(false);
		}
	}

	/// <summary>
	/// shelfIndex is the slot index stored on the delete button; rebuilding the markers afterwards
	/// turns that slot back into a free indicator.
	/// </summary>
	public void DeleteShelf(int shelfIndex)
	{
		ProductBehaviour product = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;

		AdtnlShelvesInfo adtnlShelvesInfo = product.GetComponent<AdtnlShelvesInfo>();
		adtnlShelvesInfo.RemoveShelf(shelfIndex);
		adtnlShelvesInfo.ShowAvailableSpaces();

		Singleton<UsPriceCalculator>.Instance.CalculatePrice();
	}

	public void ShowShelves()
	{
		ProductBehaviour product = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;

		AdtnlShelvesInfo adtnlShelvesInfo = product.GetComponent<AdtnlShelvesInfo>();
		if(adtnlShelvesInfo != null)
		{	
			product.ShowInteriors(true, true);
			adtnlShelvesInfo.ShowAvailableSpaces();
		}
	}

	
}
