/*
 * Controls the single draggable shelf used to place an extra shelf. Assigning SectionOver sizes
 * and orients the preview for a product, sets the height limits and moves it to the first free
 * slot. A press starts a coroutine that follows the mouse each frame, clamps height, snaps x to a
 * column and highlights the nearest free slot. A release snaps the shelf to that slot and clones
 * the preview as a permanent child of the product. It then marks the slot occupied, hides itself
 * and reprices. _placed stops a second drop and ends the drag loop.
 */
using UnityEngine;
using System.Collections;

public class AdtnlShelfDrag : MonoBehaviour {

    [SerializeField]
    protected GameObject m_OverLay;

    [SerializeField]
    protected Transform m_ShelvObj;

    [SerializeField]
    protected Material m_ShelfFixedMat;

    /// <summary>
    /// These defaults are replaced by the section's limits whenever SectionOver is set.
    /// </summary>
    protected float _maxY = 2.0f;
    protected float _minY = 0.0f;
    protected bool _pressedOnce = false;

    protected ProductBehaviour _SectionOver;
    protected bool _placed;

    protected AdtnlShelvesInfo _adtnlShelvesInfo;

    public ProductBehaviour SectionOver
    {
        get
        {
            return _SectionOver;
        }
        set
        {
            _SectionOver = value;
            // The product must already carry AdtnlShelvesInfo, which AddShelf ensures; the width
            // below is halved for split sections so the preview spans one column.
            _adtnlShelvesInfo = _SectionOver.GetComponent<AdtnlShelvesInfo>();

            (transform as RectTransform).sizeDelta = new Vector2(_SectionOver.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * (_adtnlShelvesInfo.VerticallySplit ? 0.5f : 1.0f), (transform as RectTransform).sizeDelta.y);
            transform.rotation = _SectionOver.transform.rotation * Quaternion.AngleAxis(180.0f, Vector3.up);

            // The preview's x scale is the converted column width minus WidthOffset (0.04 by
            // default), and z is the product depth, so a placed shelf fits inside the section.
            m_ShelvObj.localScale = new Vector3(_SectionOver.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * (_adtnlShelvesInfo.VerticallySplit ? 0.5f : 1.0f) - Singleton<AdtnlShelvesManager>.Instance.WidthOffset, m_ShelvObj.localScale.y, _SectionOver.Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor);
            
            // The preview mesh is turned to match the room camera's facing.
            if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
            {
                m_ShelvObj.rotation = Quaternion.AngleAxis(90.0f, Vector3.up);
            }
            else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
            {
                m_ShelvObj.rotation = Quaternion.AngleAxis(-90.0f, Vector3.up);
            }
            else
            {
                m_ShelvObj.rotation = Quaternion.identity;
            }

            m_ShelvObj.gameObject.SetActive(true);

            MaxY = _adtnlShelvesInfo.MaxHeight;
            MinY = _adtnlShelvesInfo.MinHeight;

            transform.position = _adtnlShelvesInfo.GetFirstAvailableLocation();

            m_ShelvObj.GetComponentInChildren<Renderer>().material.color = Singleton<AdtnlShelvesManager>.Instance.ActiveShelfColor;
        }
    }

    public float MinY
    {
        get
        {
            return _minY;
        }
        set
        {
            _minY = value;
        }
    }

    public float MaxY
    {
        get
        {
            return _maxY;
        }
        set
        {
            _maxY = value;
        }
    }

    /// <summary>
    /// A press begins following the mouse; a release places the shelf at the nearest free slot.
    /// </summary>
    public void OnMouseBtnPressed(bool pressed)
    {
		if (pressed)
        {
            Debug.Log("Mouse Down On: " + this.gameObject.name);
            _pressedOnce = true;
            _placed = false;
            StartCoroutine(DoInteraction());
		}
        else{
            FixShelf();
        }
    }

    private void FixShelf()
    {
    	// Once placed, further release events are ignored until the next press clears the flag.
    	if(_placed) return;

        m_OverLay.SetActive(false);

        // The drop point is converted into product-local space because slot positions are stored
        // that way.
        Vector3 pointInSection = _SectionOver.transform.InverseTransformPoint(transform.position);

        Vector3 localPos = _adtnlShelvesInfo.FindClosestAvailableShelf(pointInSection);
        transform.position = _SectionOver.transform.TransformPoint( localPos );

        // The clone becomes the permanent shelf; parenting with true keeps its world position and
        // the preview is then hidden for reuse.
        GameObject shelfObj = Instantiate(m_ShelvObj.gameObject);
        shelfObj.tag = "AdtnlShelf";
        shelfObj.transform.SetParent(_SectionOver.transform, true);
        shelfObj.transform.position = transform.position;
        shelfObj.transform.localScale = m_ShelvObj.localScale;
        shelfObj.GetComponentInChildren<Renderer>().material = m_ShelfFixedMat;
        Destroy(shelfObj.GetComponent<CopyTransform>());
        
        m_ShelvObj.gameObject.SetActive(false);

        // OccupyShelf repeats the nearest-free-slot search on the same local point, so it marks
        // the very slot the shelf was snapped to.
        _adtnlShelvesInfo.OccupyShelf(localPos, shelfObj);
        _adtnlShelvesInfo.ShowAvailableSpaces();

        Singleton<GUIManager>.Instance.HideInteriorsPanel(false);

        Reset();

		_placed = true;
        m_OverLay.SetActive(false);
        gameObject.SetActive(false);
        _SectionOver.UpdateNumAdtnlShelves();
        Singleton<UsPriceCalculator>.Instance.CalculatePrice();
    }

    public void OnDrag()
    {
    }

	/// <summary>
	/// Requires SectionOver to be set, since the overlay is turned to face against the product's
	/// forward.
	/// </summary>
	public void Reset(){
		_pressedOnce = false;
        m_OverLay.SetActive(true);

        m_OverLay.transform.forward = -_SectionOver.transform.forward;
	}

    IEnumerator DoInteraction()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;	
        Physics.Raycast(ray, out hit);

        Vector3 initPos = hit.point;
        Vector3 localPos = transform.localPosition;

        // The drag runs while the left button is held, fewer than two touches are down and no drop
        // has happened; frames whose ray hits nothing are skipped.
        while(Input.GetMouseButton(0) && Input.touchCount < 2 && !_placed)
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);	
            if (!Physics.Raycast(ray, out hit))
            {
                yield return new WaitForEndOfFrame();
                continue;
            }
            Vector3 curPoint = hit.point;

            Vector3 pointInSection = _SectionOver.transform.InverseTransformPoint(curPoint);

            float xPos = 0.0f;

            if(_adtnlShelvesInfo.VerticallySplit)
            {
                // In split sections x snaps to the centre of the left or right column, a quarter
                // of the width either side; otherwise it stays at 0.
                xPos = (pointInSection.x < 0 ? -0.25f : 0.25f) * _SectionOver.Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor;
            }

            // y is clamped between MinY and MaxY and z is fixed at the product depth, so the shelf
            // slides only vertically in its column.
            Vector3 pointInSectionRestricted = new Vector3(xPos, Mathf.Max(_minY, Mathf.Min(_maxY, pointInSection.y)), _SectionOver.Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor);

            transform.position = _SectionOver.transform.TransformPoint( pointInSectionRestricted );
            _adtnlShelvesInfo.HighlightClosestAvailableShelf(pointInSectionRestricted);

            yield return new WaitForEndOfFrame();
        }
    }
}
