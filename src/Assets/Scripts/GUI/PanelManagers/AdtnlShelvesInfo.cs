/*
 * Keeps the extra-shelf slots of one product. Slot positions are built lazily in product-local
 * space: three heights per column, in one or two columns. A parallel bool array marks filled
 * slots, and a map links slot index to the placed shelf object. ShowAvailableSpaces rebuilds one
 * marker per slot and disables product interaction: a coloured indicator for each free slot and a
 * delete button for each filled one. HideAvailableSpaces removes the markers and re-enables
 * interaction. The nearest-free-slot search drives highlighting, dropping and occupying.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdtnlShelvesInfo : MonoBehaviour 
{
	[SerializeField]
	protected bool m_SplitWardrobe;

	protected ProductBehaviour _product;

	protected bool[] _adtnlShelvesFilledList;
	protected Vector3[] _adtnlShelvesPositionList;

	protected Dictionary<int, GameObject> _adtnlShelvesMap = new Dictionary<int, GameObject>();

	protected List<GameObject> _adtnlShelvesMarkers;

	/// <summary>
	/// Slots per column; split wardrobes get twice as many.
	/// </summary>
	protected int _maxVerticalPartitions = 3;

	public bool VerticallySplit
	{
		get
		{
			return m_SplitWardrobe;
		}
		set
		{
			m_SplitWardrobe = value;
		}
	} 

	/// <summary>
	/// Builds the lists first, so it is valid before any marker has been shown.
	/// </summary>
	public bool CanAddShelves
	{
		get
		{ 
			PopulateLists();
			for(int i = 0; i < _adtnlShelvesFilledList.Length; ++i)
			{
				if(!_adtnlShelvesFilledList[i]) return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Height limits in metres for the drag clamp; MinHeight is also the base of the slot heights.
	/// </summary>
	public float MaxHeight { get{ return 1742.44f * Singleton<ConfigManager>.Instance.MmToMtFactor; } } 
	public float MinHeight { get{ return 726.44f * Singleton<ConfigManager>.Instance.MmToMtFactor; } }

	public int NumShelves { get{ return _adtnlShelvesMap.Count; } } 

	void Awake()
	{
		_product = GetComponent<ProductBehaviour>();
	}

	void PopulateLists()
	{
		// Built only once, so VerticallySplit must be set before first use (AddShelf does this
		// right after adding the component), and later width or depth changes do not move slots.
		if(_adtnlShelvesFilledList == null)
		{
			_adtnlShelvesFilledList = new bool[_maxVerticalPartitions * (m_SplitWardrobe ? 2 : 1)];
			_adtnlShelvesPositionList = new Vector3[_adtnlShelvesFilledList.Length];

			float sectionSpace = 1016f * Singleton<ConfigManager>.Instance.MmToMtFactor;
			// 1016 mm over 4 gives 254 mm spacing, so slots sit at 980.44, 1234.44 and 1488.44 mm
			// (converted). Indices 0 to 2 form the left column at minus a quarter width, and
			// indices 3 to 5 the right.
			float verticalSpacePerShelf = sectionSpace / (_maxVerticalPartitions + 1);

			for(int i = 0; i < _adtnlShelvesFilledList.Length; ++i)
			{
				Vector3 localPos = Vector3.zero;
				localPos.x = (m_SplitWardrobe ? _product.Info.Width * (i >= _maxVerticalPartitions ? 0.25f : -0.25f) : 0.0f) * Singleton<ConfigManager>.Instance.MmToMtFactor; 
				localPos.y = MinHeight + verticalSpacePerShelf * ( i % _maxVerticalPartitions + 1);
				localPos.z = _product.Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
				_adtnlShelvesPositionList[i] = localPos;
			}
		}
	}

	/// <summary>
	/// Returns the world position of the lowest-index free slot, or the world origin when all are
	/// filled.
	/// </summary>
	public Vector3 GetFirstAvailableLocation()
	{
		PopulateLists();
		for(int i = 0; i < _adtnlShelvesFilledList.Length; ++i)
		{
			if(!_adtnlShelvesFilledList[i]) return _product.transform.TransformPoint( _adtnlShelvesPositionList[i] ) ;
		}

		return Vector3.zero;
	}

	public void ShowAvailableSpaces()
	{
		// Markers are rebuilt for every slot, free or filled, in slot order, so marker i always
		// belongs to slot i; HighlightClosestAvailableShelf relies on this.
		if(_adtnlShelvesMarkers != null)
		{
			foreach(GameObject g in _adtnlShelvesMarkers) Destroy(g);
			_adtnlShelvesMarkers.Clear();
		}
		else
		{
			_adtnlShelvesMarkers = new List<GameObject>();
		}

		PopulateLists();

		for(int i = 0; i < _adtnlShelvesFilledList.Length; ++i)
		{
			if(!_adtnlShelvesFilledList[i])
			{
				GameObject adtnlShelfObj = Instantiate(Singleton<AdtnlShelvesManager>.Instance.AdntlShelfIndicator);
				_adtnlShelvesMarkers.Add(adtnlShelfObj);
				// Each clone joins the template's parent with local values kept, then gets the
				// slot's world position.
				adtnlShelfObj.transform.SetParent(Singleton<AdtnlShelvesManager>.Instance.AdntlShelfIndicator.transform.parent, false);
				adtnlShelfObj.transform.position = _product.transform.TransformPoint( _adtnlShelvesPositionList[i] );

				(adtnlShelfObj.transform as RectTransform).sizeDelta = new Vector2(_product.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor, (adtnlShelfObj.transform as RectTransform).sizeDelta.y);

				// Split columns use the split material and a 0.475 scale so each indicator fits
				// one column.
				if(m_SplitWardrobe)
				{
					Image image = adtnlShelfObj.GetComponent<Image>();
					image.material = Singleton<AdtnlShelvesManager>.Instance.AdntlShelfIndicatorSplitMat;
					RectTransform rt = image.rectTransform;
					rt.localScale = rt.localScale * 0.475f;
				}

				adtnlShelfObj.SetActive(true);
				// The indicator is turned to face opposite the product's forward, with an extra
				// half degree.
				adtnlShelfObj.transform.rotation = this.transform.rotation * Quaternion.Euler(0, 180.5f, 0);

			}
			else
			{
				GameObject adtnlShelfObj = Instantiate(Singleton<AdtnlShelvesManager>.Instance.AdntlShelfDelete);
				_adtnlShelvesMarkers.Add(adtnlShelfObj);
				adtnlShelfObj.transform.SetParent(Singleton<AdtnlShelvesManager>.Instance.AdntlShelfDelete.transform.parent, false);
				// The delete button sits beside the shelf: split left-column slots shift left by a
				// quarter width, right-column slots shift right, and unsplit slots go to the right
				// edge, half a width out.
				if(m_SplitWardrobe)
				{
					adtnlShelfObj.transform.position = _product.transform.TransformPoint( _adtnlShelvesPositionList[i] ) + _product.transform.TransformDirection( i < _maxVerticalPartitions ? Vector3.left : Vector3.right) * _product.Info.Width * 0.25f * Singleton<ConfigManager>.Instance.MmToMtFactor;
				}
				else
				{
					adtnlShelfObj.transform.position = _product.transform.TransformPoint( _adtnlShelvesPositionList[i] ) + _product.transform.TransformDirection( Vector3.right) * _product.Info.Width * 0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor;	
				}

				adtnlShelfObj.SetActive(true);
				// The slot index is passed back through AdtnlShelvesManager.DeleteShelf when the
				// button is pressed.
				adtnlShelfObj.GetComponent<AdtnlShelfDelete>().ShelfIndex = i;
				adtnlShelfObj.transform.rotation = this.transform.rotation * Quaternion.AngleAxis(180.5f, Vector3.up);
			}
		}

		_product.InteractionDisabled = true;
	}

	public void HideAvailableSpaces()
	{
		if(_adtnlShelvesMarkers != null)
		{
			foreach(GameObject g in _adtnlShelvesMarkers) Destroy(g);
			_adtnlShelvesMarkers.Clear();
		}

		_product.InteractionDisabled = false;
	}

	/// <summary>
	/// When no slot is free the search returns index 0, so slot 0's position comes back.
	/// </summary>
	public Vector3 FindClosestAvailableShelf(Vector3 localPosInWardrobe)
	{
		int index = FindClosestAvailableShelfIndex(localPosInWardrobe);
		return _adtnlShelvesPositionList[index];
	}

	public void OccupyShelf(Vector3 localPosInWardrobe, GameObject shelfObj)
	{
		int index = FindClosestAvailableShelfIndex(localPosInWardrobe);

		_adtnlShelvesFilledList[index] = true;
		// Dictionary.Add throws if the index is already mapped, so an occupied slot cannot be
		// filled twice.
		_adtnlShelvesMap.Add(index, shelfObj);
	}

	/// <summary>
	/// The index must be a filled slot in the map, since the dictionary indexer throws for a
	/// missing key.
	/// </summary>
	public void RemoveShelf(int index)
	{
		_adtnlShelvesFilledList[index] = false;
		Destroy(_adtnlShelvesMap[index]);
		_adtnlShelvesMap.Remove(index);

		// Unity's Destroy completes only at the end of the frame; the shelf count update runs
		// later through WaitAndExecute.
		Singleton<NorvanorUtil>.Instance.WaitAndExecute(3, delegate{
			_product.UpdateNumAdtnlShelves();
		});

		Singleton<UsPriceCalculator>.Instance.CalculatePrice();
	}

	/// <summary>
	/// Returns the free slot nearest by straight-line distance, keeping the lower index on ties, or
	/// 0 when none is free.
	/// </summary>
	public int FindClosestAvailableShelfIndex(Vector3 localPosInWardrobe)
	{
		PopulateLists();

		float minDist = float.MaxValue;
		int minDistIndex = 0;

		for(int i = 0; i < _adtnlShelvesFilledList.Length; ++i)
		{
			if(!_adtnlShelvesFilledList[i])
			{
				float dist = Vector3.Distance(localPosInWardrobe, _adtnlShelvesPositionList[i]);
				if(dist < minDist)
				{
					minDist = dist;
					minDistIndex = i;
				}
			}
		}

		return minDistIndex;
	}

	/// <summary>
	/// Only free-slot markers are recoloured: the nearest gets ActiveShelfColor and the rest white.
	/// Markers must exist from ShowAvailableSpaces.
	/// </summary>
	public void HighlightClosestAvailableShelf(Vector3 localPosInWardrobe)
	{
		int index = FindClosestAvailableShelfIndex(localPosInWardrobe);
		for(int i = 0; i < _adtnlShelvesFilledList.Length; ++i)
		{
			if(!_adtnlShelvesFilledList[i])
			{
				_adtnlShelvesMarkers[i].GetComponent<Image>().color = i == index ? Singleton<AdtnlShelvesManager>.Instance.ActiveShelfColor : Color.white;
			}
		}
	}

	/// <summary>
	/// Rescales placed shelves to the product's current width and depth with the same formula as
	/// the drag preview; their positions are left unchanged.
	/// </summary>
	public void UpdateSizes()
	{
		foreach(GameObject shelfObj in _adtnlShelvesMap.Values)
		{
			Vector3 shelfScale = shelfObj.transform.localScale;
			shelfScale.x = _product.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * (m_SplitWardrobe ? 0.5f : 1.0f) - Singleton<AdtnlShelvesManager>.Instance.WidthOffset;
			shelfScale.z = _product.Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
			shelfObj.transform.localScale = shelfScale;
		}
	}

	/// <summary>
	/// Each pass removes the first remaining key from a copied key list, and every removal
	/// schedules its own count update and price calculation.
	/// </summary>
	public void ClearShelves()
	{
		while(_adtnlShelvesMap.Count > 0) RemoveShelf(new List<int>(_adtnlShelvesMap.Keys)[0]);
	}
}
