using UnityEngine;
using UnityEngine.EventSystems;

public class InteractionManager : Singleton<InteractionManager>
{
	[SerializeField] protected Transform m_DeleteBtn;
	protected ProductBehaviour m_CurrentSelectedProduct;
    protected Matrix4x4 _hitWrtWorld;
    protected Plane _hitPlane;
    protected Transform _hitObj;
    protected bool _dragStarted = false;

	/// <summary>
	/// The distance of drag beyond which camera will switch its view to next wall
	/// </summary>
	[SerializeField]
	protected float m_DragThreshToSwitchView = 0.2f;

	public Transform DeleteButton
	{
		get { return m_DeleteBtn; }
	}

	public ProductBehaviour CurrentSelectedProduct
	{
		set 
		{ 
			// The field is stored first because UpdateInteraction and UpdateDeleteBtn both read
			// m_CurrentSelectedProduct.
			m_CurrentSelectedProduct = value;
			UpdateInteraction ();
			UpdateDeleteBtn ();

			// Only clearing the selection hides the selection panels and removes old finishes.
			// Selecting a product leaves them as they are.
			if (m_CurrentSelectedProduct == null) 
			{
				Singleton<GUIManager>.Instance.HideAllSelectionPanels ();
				Singleton<FinishManager>.Instance.RemoveOldFinishes ();
			}
		}
		get { return m_CurrentSelectedProduct; }
	}

	#region Public methods

	public void UpdateDeleteBtn()
	{
		if (m_CurrentSelectedProduct != null) 
		{
			if (m_DeleteBtn) 
			{
				//hide delete from singles loft placed on any side
				if (m_CurrentSelectedProduct.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
				{
					m_DeleteBtn.gameObject.SetActive(false);
					return;
				}
	
				//if a wall has loft only then dont show delete
				//normal if 1 wall has section then no delete any
				//if 2 walls have section then 2 deletes will appear
				//if 3 walls have section then 3 deletes will appear
				if (m_CurrentSelectedProduct.Info.Family == ProductInfo.ProductFamily.CornerWardrobe) 
				{
					// A corner wardrobe loses its delete button when the front wall and a side
					// wall both hold sections.
					if(DoesTwoWallsHasSections())
					{
						m_DeleteBtn.gameObject.SetActive(false);
						return;
					}
				}

				m_DeleteBtn.gameObject.SetActive (true);
				// The button is parented first, so the anchors and the zero position set below are
				// relative to the product's UI transform.
				m_DeleteBtn.SetParent (m_CurrentSelectedProduct.ProductBtnUITrans);
				//Direct assigning this to top right corner if panel is changed this wont work
				m_DeleteBtn.localEulerAngles = new Vector3(0,1,0); // Needed to push behind 3D model.
				// This assumes the delete button is a RectTransform. Otherwise the cast gives null
				// and setting anchors throws.
				RectTransform delRectTransform = m_DeleteBtn as RectTransform;
				Vector2 anchorsInTopRight = Vector2.one;
				//anchors are changed to top right corner
				delRectTransform.anchorMax = anchorsInTopRight;
				delRectTransform.anchorMin = anchorsInTopRight;

				//move product delete button to another side
				//only works when panel is set to corner wardorbe left_90 or right_90
				if (m_CurrentSelectedProduct.Info.Family == ProductInfo.ProductFamily.CornerWardrobe) 
				{
					// This runs after the top-right anchors are set, so a left corner wardrobe can
					// override them with top-left.
					UpdateDeleteBtnFacingOnCornerWardrobe();
				}

				// The position is reset after anchors and rotation, so the button sits exactly on
				// the chosen corner.
				m_DeleteBtn.localPosition = Vector3.zero;
				delRectTransform.anchoredPosition = Vector2.zero;
			}
		} 
		else 
		{
			if(m_DeleteBtn)
				m_DeleteBtn.gameObject.SetActive(false);
		}
	}	

	/// <summary>
	/// Only the first corner wardrobe in the list decides the facing, and an empty list throws. A
	/// left corner gets y = -45 and top-left anchors; any other position gets y = 45 and keeps
	/// top-right.
	/// </summary>
	void UpdateDeleteBtnFacingOnCornerWardrobe()
	{
		ProductBehaviour[] wards = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);
		Vector3 angles = m_DeleteBtn.localEulerAngles;
		angles.y = (wards[0].CWPosition == ProductBehaviour.CornerWardrobePosition.LeftCorner? -1: 1) * 45;
		m_DeleteBtn.localEulerAngles = angles;
		if (wards[0].CWPosition == ProductBehaviour.CornerWardrobePosition.LeftCorner) 
		{
			RectTransform delRectTransform = m_DeleteBtn as RectTransform;
			Vector2 anchorsInTopLeft = new Vector2(0, 1);
			delRectTransform.anchorMax = anchorsInTopLeft;
			delRectTransform.anchorMin = anchorsInTopLeft;
		}
	}

	/// <summary>
	/// Returns true when the front wall has sections and the left or right wall has sections as
	/// well.
	/// </summary>
	bool DoesTwoWallsHasSections()
	{
		if (Singleton<ConfigManager>.Instance.DoesWallHaveAnySections(ProductInfo.ProductPlacement.Front)) {
			if (Singleton<ConfigManager>.Instance.DoesWallHaveAnySections (ProductInfo.ProductPlacement.Left) 
			    || Singleton<ConfigManager>.Instance.DoesWallHaveAnySections (ProductInfo.ProductPlacement.Right))
				return true;
		}
		else
		{
			if (Singleton<ConfigManager>.Instance.DoesWallHaveLoft (ProductInfo.ProductPlacement.Left) 
			    || Singleton<ConfigManager>.Instance.DoesWallHaveAnySections (ProductInfo.ProductPlacement.Right))
			{
				return Singleton<ConfigManager>.Instance.DoesWallHaveAnySections (ProductInfo.ProductPlacement.Front);
			}
		}

		return false;
    }

	/// <summary>
	/// Updates the interaction i.e. enables and disables products to work.
	/// </summary>
	public void UpdateInteraction()
	{
		// With a selection, every other product gets InteractionDisabled and only the selected one
		// stays active. With none, all products are enabled.
		ProductBehaviour[] list = Singleton<ConfigManager>.Instance.GetProductList ();

		if (m_CurrentSelectedProduct != null) 
		{
			//activate only customiseable product
	        foreach (ProductBehaviour product in list) 
	        {
	        	product.InteractionDisabled = product != m_CurrentSelectedProduct;
	        }
		}
		else
		{
			EnableInteraction (true);
		}

		//activate select event first on the selected product
        foreach (ProductBehaviour product in list) 
        {
        	product.OnSelect (product == m_CurrentSelectedProduct);
        }
	}

	public void EnableInteraction(bool enable)
	{
		ProductBehaviour[] list = Singleton<ConfigManager>.Instance.GetProductList ();
		foreach (ProductBehaviour product in list) 
		{
			product.InteractionDisabled = !enable;
		}
	}

    public void OnWallBeginDrag(BaseEventData eventData)
    {
		// Reset first, so any early return below leaves OnWallDrag ignoring the whole drag.
		_dragStarted = false;
		//no drag in corner wardrobe
		if ((Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.LeftCorner) 
		    || Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.RightCorner) 
		{
			return;
		}
		
		// This assumes a PointerEventData with pointerPress set; the pressed object is taken as
		// the wall.
		PointerEventData pointer_event = eventData as PointerEventData;
		Ray pointer_ray = Camera.main.ScreenPointToRay (pointer_event.position);

		_hitObj = pointer_event.pointerPress.transform;

		// Create a Unity Plane to represent the object's plane along the wall.
		_hitPlane = new Plane(-_hitObj.forward, _hitObj.position);
		Debug.Log("Plane point: "+ _hitObj.position, _hitObj);

		// Save a matrix for the hit wrt world
		float enter;
		// A drag starts only when the ray meets the plane in front of the camera.
		if (_hitPlane.Raycast(pointer_ray, out enter) && enter > 0)
		{
			Vector3 hitPoint = pointer_ray.GetPoint(enter);
			// Create a matrix with object's rotation but store our ray position within it.
			_hitWrtWorld = Matrix4x4.TRS(hitPoint, _hitObj.rotation, Vector3.one);
			Debug.Log("hitPointWrtWorld: \n" + _hitWrtWorld);
			Debug.Log("hitObjWrtWorld: \n" + _hitObj.localToWorldMatrix);
			// Temporary debugging aid
			Debug.DrawLine(Camera.main.transform.position, (hitPoint), Color.green, 5f);

			_dragStarted = true;
		}
		else
		{
			Debug.Log("intersection not found");
			return;
		}
    }

    public void OnWallDrag (BaseEventData eventData)
    {
		// A camera tween or a failed begin-drag cancels the drag, and it stays cancelled until the
		// next begin-drag.
		if (Singleton<RoomResize>.Instance.MainCameraTweening || !_dragStarted)
		{
			_dragStarted = false;
			return;
		}

		PointerEventData pointer_event = eventData as PointerEventData;
		
		Ray pointer_ray = Camera.main.ScreenPointToRay (pointer_event.position);
		// Use the plane we've created before along the wall and check where this ray intersects.
		float enter;
		if (_hitPlane.Raycast(pointer_ray, out enter) && enter > 0)
		{
			Vector3 hitPoint = pointer_ray.GetPoint(enter);
			Debug.DrawLine(Camera.main.transform.position, hitPoint, Color.green, 2f);

			// Construct a new rotation transformation for hit point at the camera as a TRS matrix with position only transformation data.
			Matrix4x4 trans = Matrix4x4.TRS(hitPoint, _hitObj.rotation, Vector3.one);
			// Inverse of the transformation will give us the matrix which transforms the camera from the world space to the hit point space.
			Matrix4x4 hitInverse = trans.inverse;

			// The camera space coordinates of the hit point matrix would be:
			Matrix4x4 hitInCamSpace = Camera.main.transform.localToWorldMatrix * hitInverse * _hitWrtWorld;
			// Position of the point wrt camera
			Vector3 hitWrtCamPos = hitInCamSpace.GetColumn(3);

			// focus on if object wants to move faster than finger then clamp the position to the camera space
			// object should not pass through the camera for now
			if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front) 
			{
				// This is the half width in metres, less the current depth. For example, NewWidth
				// 3000, CurrentDepth 600 and a factor of 0.001 give 0.9.
				float newHalfWidth = (Singleton<RoomResize>.Instance.NewWidth*0.5f - Singleton<ConfigManager>.Instance.CurrentDepth) * Singleton<ConfigManager>.Instance.MmToMtFactor;
				// With a half width of 0.9 and the default threshold of 0.2, past 1.1 to the right
				// the camera is not moved. Past −1.1 the view switches left; in between the
				// position is clamped to ±0.9.
				if(hitWrtCamPos.x > newHalfWidth + m_DragThreshToSwitchView)
				{
					return;
				}
				else if(hitWrtCamPos.x < -newHalfWidth - m_DragThreshToSwitchView)
				{
					//call button function directly... its better to put checks in the left arrow...
					Singleton<GUIManager>.Instance.LeftArrowTapped();
					return;
				}

				hitWrtCamPos.x = Mathf.Clamp (hitWrtCamPos.x, -newHalfWidth, newHalfWidth);
				//restrict only one movewment in single wall
				hitWrtCamPos.y = Camera.main.transform.position.y;
				hitWrtCamPos.z = Camera.main.transform.position.z;
			} 
			else 
			{
				float newHalfLength = (Singleton<RoomResize>.Instance.NewLength*0.5f - Singleton<ConfigManager>.Instance.CurrentDepth) * Singleton<ConfigManager>.Instance.MmToMtFactor;
				// Only overshoot on the positive side switches view: right arrow when facing left,
				// left arrow otherwise. Negative overshoot is simply clamped.
				if(hitWrtCamPos.z > newHalfLength + m_DragThreshToSwitchView)
				{
					//call button function directly... its better to put checks in the left arrow...
					if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
						Singleton<GUIManager>.Instance.RightArrowTapped();
					else
						Singleton<GUIManager>.Instance.LeftArrowTapped();
					return;
				}
	
				//restrict only one movewment in single wall
				hitWrtCamPos.x = Camera.main.transform.position.x;
				hitWrtCamPos.y = Camera.main.transform.position.y;
				hitWrtCamPos.z = Mathf.Clamp (hitWrtCamPos.z, -newHalfLength, newHalfLength);
			}

			// The camera moves only when this frame's ray hit the plane.
			Camera.main.transform.position = hitWrtCamPos;
		}
		else
		{
			Debug.Log("intersection not found");
			return;
		}

    }

	#endregion
}
