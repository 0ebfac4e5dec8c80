/*
 * Controls one placed furniture product, such as a wardrobe, loft, wall unit or bookshelf, and
 * keeps its scene objects in step with its ProductInfo record. Taps and drags come in through a
 * world-space button that the class creates and moves every frame. Door opening and product moves
 * are animated with iTween. Size, interior, finish and mirror changes rebuild or restyle child
 * objects, frames, handles, shadows and lightmap data. Awake and Start must run before the other
 * members, because they cache the SKU component, the resting offsets and the default door
 * material. Info is shared by all of this: most methods read it and several write back to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each product in the scene carries one of these components. Many members go to singleton managers
/// for camera, layout, pricing, finishes and lightmaps, so those singletons must exist before any
/// input reaches this component.
/// </summary>
public class ProductBehaviour : MonoBehaviour
{
	/// <summary>
	/// Records which corner a corner wardrobe sits in. Start sets it back to None, and nothing in
	/// this class reads it.
	/// </summary>
	public enum CornerWardrobePosition
    {
        None,
        LeftCorner,
        RightCorner,
    };



    protected float m_ShadowWidthPerMm = 0.001833f; // derived from wall shadow scale
    // UI Elements
    protected GameObject m_WidthDimsUI;
    /// <summary>
    /// Not assigned anywhere in this class. The width dims UI field above and this one are left for
    /// subclasses.
    /// </summary>
    protected GameObject m_HeightDimsUI;
    /// <summary>
    /// Created on first use by AddProductBtnUI and moved to cover the product's front face on every
    /// collider update. It carries the LongPressEventTrigger that delivers taps, so
    /// InteractionDisabled and UpdateInteractionModuleMode reach into it. The getter of
    /// ProductBtnUITrans and those members fail until the coroutine has run once.
    /// </summary>
    protected GameObject m_ProductBtnUI;


    // these actual become the object in hand (don't spwan everytime)
    [SerializeField] protected GameObject m_Shell;
    [SerializeField] protected GameObject m_Interior;
    [SerializeField] protected GameObject m_LeftDoorParent;
    [SerializeField] protected GameObject m_LeftDoor;
    [SerializeField] protected GameObject m_LeftDoorHandle;
    [SerializeField] protected GameObject m_LeftMirror;
    [SerializeField] protected GameObject m_RightDoorParent;
    [SerializeField] protected GameObject m_RightDoor;
    [SerializeField] protected GameObject m_RightDoorHandle;
    [SerializeField] protected GameObject m_RightMirror;
    [SerializeField] protected GameObject m_SlidingDoor;
    [SerializeField] protected GameObject m_ProductBtnPrefab;
    [SerializeField] protected GameObject m_ProductBtnCanvas;
    /// <summary>
    /// Material assets whose shader and properties ChangeFinish overwrites in place. Every renderer
    /// that shares one of these assets picks up the new finish without being touched.
    /// UpdateDoorMaterial uses entry 0 as the door finish.
    /// </summary>
    [SerializeField] protected Material[] m_ModifiableMaterialList;
    /// <summary>
    /// The second-finish counterpart of the list above, filled by ChangeFinish2. ToString adds the
    /// second finish text to its finish cell only when this list is not empty.
    /// </summary>
    [SerializeField] protected Material[] m_ModifiableMaterialList2;

    // use special materials
    [SerializeField] protected Material m_BonnevilleMaterial;
    /// <summary>
    /// Written onto door renderers whenever a side gains a mirror. defaultDoorMaterial is written
    /// back when the mirror goes.
    /// </summary>
    [SerializeField] protected Material m_MirrorMaterial;
    [SerializeField] protected Material m_DoorHandleMaterial;

    // SHadows
    [SerializeField] protected Transform m_WallShadow;
    /// <summary>
    /// Both shadow transforms are only rescaled by UpdateShadows. They are never created or
    /// destroyed here.
    /// </summary>
    [SerializeField] protected Transform m_FloorShadow;

    /// <summary>
    /// Lightmap slot for this product's interior. Zero means nothing has been registered yet:
    /// CheckAndAddLightmaps then calls AddLightmap instead of UpdateLightmap, and OnDestroy skips
    /// removal.
    /// </summary>
    public int LMInfoOffsetIndex;
    /// <summary>
    /// Lightmap slot for the exterior LmInfoComp that CheckAndAddLightmaps puts on the root. It is
    /// only used for the Wardrobe, Loft and HangingLoft families, and OnDestroy only releases it
    /// for Wardrobe and BaseTVUnit.
    /// </summary>
    public int LMInfoOffsetIndex_Ext;

    /// <summary>
    /// Sprite the GUI can show for this product's interior. This class only stores it.
    /// </summary>
    protected Sprite m_InteriorBtnSprite;
    public GameObject LeftDoorObject { get { return m_LeftDoor; } }
    public GameObject LeftDoorParentObject { get { return m_LeftDoorParent; } }
    public GameObject RightDoorObject { get { return m_RightDoor; } }
    public GameObject RightDoorParentObject { get { return m_RightDoorParent; } }

    /// <summary>
    /// Start resets this to None.
    /// </summary>
    public CornerWardrobePosition CWPosition { get; set; }

    /// <summary>
    /// Captured in Start from the right door's shared material. The mirror code and the handling
    /// for two of the finish families restore doors to this material, so replacing it changes what
    /// a door looks like without a mirror.
    /// </summary>
    protected Material defaultDoorMaterial;

    /// <summary>
    /// Stored for other classes. This class never reads it.
    /// </summary>
    public Transform ParentObj { get; set; }

    // Properties
    protected ProductInfo m_Info;
    public Sprite InteriorBtnSprite
    {
        get { return m_InteriorBtnSprite; }
        set { m_InteriorBtnSprite = value; }
    }

    /// <summary>
    /// Write-only, so outside code can change the material that unmirrored doors are reset to.
    /// </summary>
    public Material DefaultDoorMaterial
    {
        set { defaultDoorMaterial = value; }
    }

    public ProductInfo Info
    {
        get { return m_Info; }
        set { m_Info = value; }
    }

    /// <summary>
    /// True while the doors are animated open or hidden. ShowInteriors writes it on every call, so
    /// it reflects the last request even while a tween is still running.
    /// </summary>
    protected bool m_ShowingInteriors;
    public bool ShowingInteriors { get { return m_ShowingInteriors; } }

    /// <summary>
    /// Mirror count kept next to the per-side flags. It is 0, 1 or 2 for swinging doors and 0 or 1
    /// for sliding doors. AddMirror and RemoveMirror change it step by step, and UpdateMirrors may
    /// raise it to 2 for single-door units.
    /// </summary>
    protected int m_NumMirrors;
    public int NumMirrors { get { return m_NumMirrors; } }

    protected bool _hasLeftMirror = false;
    protected bool _hasRightMirror = false;
    /// <summary>
    /// The setter also writes the flag into Info, so the saved configuration and the pricing that
    /// reads Info see the mirror. Code that must not touch Info writes _hasLeftMirror directly.
    /// </summary>
    public bool HasLeftMirror
    {
        get { return _hasLeftMirror; }
        protected set 
        {
            _hasLeftMirror = value;
            Info.HasLeftMirror = _hasLeftMirror;
        }
    }
    /// <summary>
    /// Mirrors Info.HasRightMirror in the same way as HasLeftMirror.
    /// </summary>
    public bool HasRightMirror
    {
        get { return _hasRightMirror; }
        protected set
        {
            _hasRightMirror = value;
            Info.HasRightMirror = _hasRightMirror;
        }
    }

    /// <summary>
    /// World-space bounds size, so it includes the transform's scale. It is only correct after
    /// UpdateCollider has refit the box, which Update does every frame.
    /// </summary>
    public Vector3 ColliderSize
    {
        get { return GetComponent<Collider>().bounds.size; }
    }
    
    /// <summary>
    /// Set to true when Move hands a move to the Drag3D animator. It goes back to false only when
    /// OnMoveAnimDone is called, so a move with no Drag3D never raises it.
    /// </summary>
    public bool Animating { get; protected set; }

    public Transform ProductBtnUITrans
    {
        get { return m_ProductBtnUI.transform; }
    }
    
    protected bool m_InteractionDisabled = false;
    /// <summary>
    /// The setter turns dragging on or off when a Drag3D is present. Long press is blocked whenever
    /// interaction is disabled, but click is blocked only if interaction is disabled and the GUI is
    /// also in 3D view, so taps still select the product in the other view. It assumes the product
    /// button already exists.
    /// </summary>
    public virtual bool InteractionDisabled
    {
        get { return m_InteractionDisabled; }
        set
        {
            m_InteractionDisabled = value;
            if (GetComponent<Drag3D>())
                GetComponent<Drag3D>().EnableDrag(!m_InteractionDisabled);
            m_ProductBtnUI.GetComponent<LongPressEventTrigger>().ClickDisabled = m_InteractionDisabled && Singleton<GUIManager>.Instance.ViewingIn3D;
            m_ProductBtnUI.GetComponent<LongPressEventTrigger>().LongPressDisabled = m_InteractionDisabled;
        }
    }



    protected GameObject _loftObj = null;
    /// <summary>
    /// Both accessors copy the loft's ProductInfo into Info.LoftObj, so the two stay linked even if
    /// the loft's Info object has been replaced since it was assigned. The setter dereferences the
    /// value, so it expects a GameObject that carries a ProductBehaviour.
    /// </summary>
    public GameObject LoftObj
    {
        get 
        {
            if (_loftObj != null)
            {
                Info.LoftObj = _loftObj.GetComponent<ProductBehaviour>().Info;
            }
            return _loftObj; 
        }
        set 
        { 
            _loftObj = value;
            Info.LoftObj = _loftObj.GetComponent<ProductBehaviour>().Info;
        }
    }

    /// <summary>
    /// Local z and x recorded in Start. OnDrag offsets from these values, not from the current
    /// position, so repeated drag events never add up to more than one offset.
    /// </summary>
    protected float _origZoffset = 0f;
    protected float _origXoffset = 0f;

    /// <summary>
    /// Puts the product into a mode where it can be clicked but not dragged or long-pressed. The
    /// interaction flag is cleared without going through the property setter, so the flag and the
    /// trigger states are set separately here.
    /// </summary>
    public void UpdateInteractionModuleMode()
    {
        m_InteractionDisabled = false;
        GetComponent<Drag3D>().EnableDrag(false);
        m_ProductBtnUI.GetComponent<LongPressEventTrigger>().ClickDisabled = false;
        m_ProductBtnUI.GetComponent<LongPressEventTrigger>().LongPressDisabled = true;
    }

    /// <summary>
    /// Cached in Awake from a sibling SKUInfo component. It is null if the object has none.
    /// </summary>
    protected SKUInfo _skuInfo;
    public SKUInfo SkuInfo
    {
        get { return _skuInfo; }
    }

	private ProductBehaviour _wallUnitModelObj = null;
	/// <summary>
	/// Behaves like LoftObj, but links the wall unit's Info through Info.TopObj. ChangeFinish and
	/// ChangeFinish2 later copy finishes through that link.
	/// </summary>
	public ProductBehaviour WallUnitModelObj
	{
		get 
		{ 
			if (_wallUnitModelObj)
			{
				Info.TopObj = _wallUnitModelObj.Info;
			}
			return _wallUnitModelObj; 
		}
		protected set 
		{ 
			_wallUnitModelObj = value; 
			Info.TopObj = _wallUnitModelObj.Info;
		}
	}

    void Awake()
    {
        _skuInfo = GetComponent<SKUInfo>();
    }

	/// <summary>
	/// Records the resting local offsets used by OnDrag and saves the right door's current shared
	/// material as the unmirrored door look. That needs m_RightDoor and its Renderer to be assigned
	/// before the first frame.
	/// </summary>
	public virtual void Start()
    {

		_origZoffset = transform.localPosition.z;
        _origXoffset = transform.localPosition.x;
        CWPosition = CornerWardrobePosition.None;
        defaultDoorMaterial = m_RightDoor.GetComponent<Renderer>().sharedMaterial;

    }

	/// <summary>
	/// Refits the box collider every frame. That also starts AddProductBtnUI, so the tap button
	/// follows any change in size, scale or position without an explicit call.
	/// </summary>
	void Update()
	{
		UpdateCollider();
	}

	/// <summary>
	/// For sliding-door products, each sibling in the shared sliding track is told where the move
	/// starts, so DoSiblingMove in OnDrag can move the group together.
	/// </summary>
	public virtual void OnDragStart()
	{
        if (Info.DoorStyle == ProductInfo.DoorType.Sliding)
        {
            foreach (GameObject sib in GetComponent<SlidingDoorInfo>().SiblingProducts)
            {
                sib.GetComponent<SlidingDoorInfo>().StartSiblingMove(transform);
            }
        }
	}

    protected bool isOnDrag = false;
	/// <summary>
	/// Called for each drag update. It stops any running tween on this object and closes the
	/// interiors, then pulls the product 0.7 out from its wall before the arranger re-lays the row.
	/// Left placement adds 0.7 to x, Front subtracts it from z and Right subtracts it from x. For
	/// example, with an original z of 2.0 on the front wall the product sits at z 1.3 while it is
	/// held. isOnDrag then stays true until DragDone.
	/// </summary>
	public virtual void OnDrag()
	{
		iTween.Stop(this.gameObject);
		if (m_ShowingInteriors)
		{
			ShowInteriors(false);
		}		

		Vector3 localPos = transform.localPosition;
		if (Info.Placement == ProductInfo.ProductPlacement.Left)
		{
			localPos.x = _origXoffset + 0.7f;
		}
		else if (Info.Placement == ProductInfo.ProductPlacement.Front)
		{
			localPos.z = _origZoffset - 0.7f;
		}
		else if (Info.Placement == ProductInfo.ProductPlacement.Right)
		{
			localPos.x = _origXoffset - 0.7f;
		}
		transform.localPosition = localPos;
		// The collider is refit right away, so the arranger sees the lifted bounds in this same
		// call and not a frame later.
		UpdateCollider();

		// Passing this product makes the arranger lay the others out around the one being dragged.
		// DragDone passes null to end that mode.
		Singleton<ProductArranger>.Instance.Arrange(this);
        if (Info.DoorStyle == ProductInfo.DoorType.Sliding)
        {
            foreach (GameObject sib in GetComponent<SlidingDoorInfo>().SiblingProducts)
            {
                sib.GetComponent<SlidingDoorInfo>().DoSiblingMove(transform);
            }
        }
        isOnDrag = true;
	}

	/// <summary>
	/// Ends the drag. The arranger settles with no held product, then the configuration string and
	/// the price are rebuilt from the new order. Clearing isOnDrag last lets OnSingleTap work
	/// again.
	/// </summary>
	public virtual void DragDone()
	{
		Singleton<ProductArranger>.Instance.Arrange(null);
        Singleton<ConfigManager>.Instance.UpdateConfigString();
        Singleton<UsPriceCalculator>.Instance.CalculatePrice();
        isOnDrag = false;
	}

	/// <summary>
	/// The first tap on a product that is not selected selects it, frames it with the camera,
	/// closes other doors, opens the main panel and opens this product's doors. A tap on the
	/// product that is already selected toggles its doors. Taps are ignored while the camera is
	/// tweening or while a drag is in progress.
	/// </summary>
	public virtual void OnSingleTap()
	{
		Debug.Log("Single tap Detected");

        if(Singleton<RoomResize>.Instance.MainCameraTweening || isOnDrag)
        {
            return;
        }

		Singleton<GUIManager>.Instance.FocusCameraOnItem(this);
		Singleton<RoomResize>.Instance.UpdateWallParents();
        if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != this)
        {
			Singleton<InteractionManager>.Instance.CurrentSelectedProduct = this;
			// Dragging is turned off for the selected product, so a following drag gesture on its
			// button does not move it while its panel is open.
			GetComponent<Drag3D>().EnableDrag(false);
			Singleton<GUIManager>.Instance.CloseOtherDoors(this);
			Singleton<ProductArranger>.Instance.Arrange(null);
			Singleton<GUIManager>.Instance.OpenProductMainPanel();
			Singleton<GUIManager>.Instance.SetSizePanelSelections(Info);
			

			// This opens the doors directly and not through ToggleDoor, so CloseOtherDoors is not
			// run here. GUIManager.CloseOtherDoors above has already handled that.
			ShowInteriors(true);
			Singleton<GUIManager>.Instance.UpdateCamViewUI();
        }
        else
        {
            ToggleDoor();
        }

	}

	/// <summary>
	/// Chooses its branch from m_ShowingInteriors. When closing while the manager shows all
	/// interiors, every door is closed first and then this one. When opening, this door opens and
	/// all other non-wall-unit products close.
	/// </summary>
	public void ToggleDoor()
	{
		if (m_ShowingInteriors)	// closing door
		{
			if (Singleton<ProductManager>.Instance.ShowingAllInteriors)
			{
				Singleton<GUIManager>.Instance.CloseAllDoors();
			}
			CloseDoor();
		}
		else // opening door
		{
			OpenDoor();
			CloseOtherDoors();
		}
	}

	public void OpenDoor()
	{
		m_ShowingInteriors = true;
		ShowInteriors(m_ShowingInteriors);
	}

	/// <summary>
	/// WallUnit and StudyWallUnit products are skipped, so their doors stay as they are when
	/// another product opens.
	/// </summary>
	void CloseOtherDoors()
	{
		ProductBehaviour[] prods = Singleton<ConfigManager>.Instance.GetProductList();
		foreach (ProductBehaviour prod in prods)
		{
			if (prod != this && prod.Info.Family != ProductInfo.ProductFamily.WallUnit && prod.Info.Family != ProductInfo.ProductFamily.StudyWallUnit)
			{
				prod.ShowInteriors(false);
			}
		}
	}

	public void CloseDoor()
	{
		m_ShowingInteriors = false;
		ShowInteriors(m_ShowingInteriors);
	}

	/// <summary>
	/// Sets the door pose for open or closed. Swinging doors rotate their parent pivots around
	/// local y over one second, to 120 degrees when wider is true and to 75 otherwise. The left
	/// pivot turns positive and the right pivot negative. A two-door unit moves both pivots, a
	/// single door with the handle on the left moves only the right pivot, and any other single
	/// door moves only the left pivot, the same pivots UpdateDoorStyle activates. Sliding doors
	/// slide instead. Closing also hides the available-space markers of any additional shelves.
	/// </summary>
	public virtual void ShowInteriors(bool open, bool wider = true)
	{
		m_ShowingInteriors = open;
        // The mirror manager is refreshed before the doors start to move, on every open or close.
        Singleton<MirrorManager>.Instance.FixMirror();
		if (Info.DoorStyle == ProductInfo.DoorType.Swinging)
		{
            float rotAngle = wider ? 120 : 75;
            if (Info.TwoDoor)
            {
                iTween.RotateTo(m_LeftDoorParent, iTween.Hash(
                                    "y", open ? rotAngle : 0,
                                    "islocal", true,
                                    "time", 1.0f));
                iTween.RotateTo(m_RightDoorParent, iTween.Hash(
                                    "y", open ? -rotAngle : 0,
                                    "islocal", true,
                                    "time", 1.0f));
            }
            else if (Info.HandleOnLeft)
            {
                iTween.RotateTo(m_RightDoorParent, iTween.Hash(
                                    "y", open ? -rotAngle : 0,
                                    "islocal", true,
                                    "time", 1.0f));
            }
            else
            {
                iTween.RotateTo(m_LeftDoorParent, iTween.Hash(
                                    "y", open ? rotAngle : 0,
                                    "islocal", true,
                                    "time", 1.0f));
            }
		}
		else if (Info.DoorStyle == ProductInfo.DoorType.Sliding)
		{
            // Closed, the sliding door sits at x = 0.5 × Width in local space. Open, it slides one
            // full width left to -0.5 × Width or right to 1.5 × Width. For a 900 mm door with
            // conversion factor f, that is 450f closed and -450f or 1350f open. The direction
            // depends on the door's track position and, in wide mode, on whether the camera faces
            // the left corner.
            if (wider)
            {
                // With the camera facing the left corner, Right and Third doors open to the left
                // (-0.5 × Width) and Left doors open to the right (1.5 × Width). The branch below,
                // for other camera facings, uses the opposite directions.
                if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.LeftCorner)
                {
                    if (Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Right ||
                        Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Third)
                    {
                        iTween.MoveTo(m_SlidingDoor, iTween.Hash(
                            "x", m_ShowingInteriors ?
                            Info.Width * -0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor :
                            Info.Width * 0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor,
                            "islocal", true,
                            "time", 1.0f));
                    }
                    else
                    {
                        iTween.MoveTo(m_SlidingDoor, iTween.Hash(
                            "x", m_ShowingInteriors ?
                            Info.Width * 1.5f * Singleton<ConfigManager>.Instance.MmToMtFactor :
                            Info.Width * 0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor,
                            "islocal", true,
                            "time", 1.0f));
                    }
                }
                else
                {
                    if (Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Right ||
                        Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Third)
                    {
                        iTween.MoveTo(m_SlidingDoor, iTween.Hash(
                            "x", m_ShowingInteriors ?
                            Info.Width * 1.5f * Singleton<ConfigManager>.Instance.MmToMtFactor :
                            Info.Width * 0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor,
                            "islocal", true,
                            "time", 1.0f));
                    }
                    else
                    {
                        iTween.MoveTo(m_SlidingDoor, iTween.Hash(
                            "x", m_ShowingInteriors ?
                            Info.Width * -0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor :
                            Info.Width * 0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor,
                            "islocal", true,
                            "time", 1.0f));
                    }
                }
            }
            else
            {
                // In narrow mode the sliding door is hidden while open and shown while closed. It
                // is still moved to the matching position, so it reappears in the right place when
                // closed.
                m_SlidingDoor.SetActive(!m_ShowingInteriors);
                if (Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Right ||
                        Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Third)
                {
                    iTween.MoveTo(m_SlidingDoor, iTween.Hash(
                        "x", m_ShowingInteriors ?
                        Info.Width * 1.5f * Singleton<ConfigManager>.Instance.MmToMtFactor :
                        Info.Width * 0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor,
                        "islocal", true,
                        "time", 1.0f));
                }
                else
                {
                    iTween.MoveTo(m_SlidingDoor, iTween.Hash(
                        "x", m_ShowingInteriors ?
                        Info.Width * -0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor :
                        Info.Width * 0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor,
                        "islocal", true,
                        "time", 1.0f));
                }
            }
		}

        if (!open)
        {
            AdtnlShelvesInfo shelves = GetComponent<AdtnlShelvesInfo>();
            if (shelves != null)
                shelves.HideAvailableSpaces();
        }
	}

	public void OnLongPress()
	{
		Debug.Log("Long Press Detected");
	}

	/// <summary>
	/// Moves the product to a new local position, through Drag3D's animated move when one is found
	/// on this object or its children, or by snapping straight there when none is. The call does
	/// nothing when the position is already equal. Animating is set to true until the Drag3D
	/// animator reports completion through OnMoveAnimDone.
	/// </summary>
	public void Move(Vector3 localPos, ProductBehaviour draggedObject = null, bool animated = true)
	{
		if (localPos != transform.localPosition)
		{
			Drag3D drag = GetComponentInChildren<Drag3D>();
			if (drag != null)
			{
                if (Info.DoorStyle == ProductInfo.DoorType.Sliding)
                {
                    // When the product being dragged also has sliding doors, this product is left
                    // alone. The dragged product moves its sliding siblings itself through
                    // DoSiblingMove.
                    if (draggedObject != null && draggedObject.Info.DoorStyle == ProductInfo.DoorType.Sliding)
                        return;
                    foreach (GameObject sib in GetComponent<SlidingDoorInfo>().SiblingProducts)
                    {
                        sib.GetComponent<SlidingDoorInfo>().StartSiblingMove(transform);
                    }
                    // Each listener is removed and then added again. Repeated moves then keep
                    // exactly one subscription, so the callbacks run once per frame and not once
                    // per earlier move.
                    drag.m_MoveAnimDone.RemoveListener(OnMoveAnimDone);
                    drag.m_MoveAnimDone.AddListener(OnMoveAnimDone);
                    drag.m_MoveAnim.RemoveListener(OnMoveAnim);
                    drag.m_MoveAnim.AddListener(OnMoveAnim);
                    // Sliding products always animate, whatever the animated argument says, so
                    // OnMoveAnim can move the siblings on each frame of the animation.
                    drag.Move(localPos, true);       // recursive cascades: only first empty sliding door will trigger MoveTo,rest just move/scale
                    Animating = true;
                }
                else
                {
    				drag.m_MoveAnimDone.RemoveListener(OnMoveAnimDone);
    				drag.m_MoveAnimDone.AddListener(OnMoveAnimDone);
    				drag.Move(localPos, animated);
    				Animating = true;
                }
			}
			else
			{
				transform.localPosition = localPos;
			}
		}
	}

	/// <summary>
	/// Listener for the end of a Drag3D move. It only clears Animating.
	/// </summary>
	public void OnMoveAnimDone()
	{
		Debug.Log("ProductBehaviour.OnMoveDone");
		Animating = false;
	}

    /// <summary>
    /// Listener for each frame of a sliding product's move. It moves every sibling in the sliding
    /// group relative to this transform. It needs a SlidingDoorInfo component, which only sliding
    /// products registered by Move are expected to have.
    /// </summary>
    public void OnMoveAnim()
    {
        foreach (GameObject sib in GetComponent<SlidingDoorInfo>().SiblingProducts)
        {
            sib.GetComponent<SlidingDoorInfo>().DoSiblingMove(transform);
        }
    }
	
	[ContextMenu("Update Collider")]
	public void UpdateCollider()
	{
		// The cast gives null if the collider is not a BoxCollider, so products are expected to
		// carry a box collider.
		BoxCollider collider = GetComponent<Collider>() as BoxCollider;
        collider.center = Vector3.zero;
        collider.size = Vector3.zero;
        NorvanorUtil.StretchBoxCollider(collider);
        StartCoroutine(AddProductBtnUI());
	}


	/// <summary>
	/// Creates the tap button once and wires its click, long-press and drag handlers to this
	/// product. On every call it places the button over the product's front face. Everything before
	/// the yield runs at once inside StartCoroutine, so the button is in place in the same frame as
	/// the collider refit.
	/// </summary>
	protected virtual IEnumerator AddProductBtnUI()
	{
		if (m_ProductBtnUI == null)
		{
			m_ProductBtnUI = Instantiate(m_ProductBtnPrefab);
			m_ProductBtnUI.SetActive(true);
			m_ProductBtnUI.transform.SetParent(m_ProductBtnCanvas.transform);
			m_ProductBtnUI.transform.SetSiblingIndex(3);		// do after Add Shelf button, before Interior button (assumes order in Canvas)
			m_ProductBtnUI.GetComponent<LongPressEventTrigger>().onClick.AddListener(() => { OnSingleTap(); });
			m_ProductBtnUI.GetComponent<LongPressEventTrigger>().onLongPress.AddListener(() => { OnLongPress(); });
			m_ProductBtnUI.GetComponent<Drag3D_UI>().Dragger = GetComponent<Drag3D>();
			
			// Side-wall products drag along world x, so the drag plane is set to match their wall.
			if (Info.Placement == ProductInfo.ProductPlacement.Left || 
				Info.Placement == ProductInfo.ProductPlacement.Right)
			{
				GetComponent<Drag3D>().PlaneVector = Vector3.right;
			}
		}

        // Loft families scale their transform's y in UpdateLoftheight, so their button height
        // multiplies the product height by that scale. For a product height of 1200 with scale y
        // 1.5, the button is 1800 × f tall.
        float btnHeight;
        if (Info.Family == ProductInfo.ProductFamily.Loft || Info.Family == ProductInfo.ProductFamily.HangingLoft)
            btnHeight = Info.Height * transform.localScale.y * Singleton<ConfigManager>.Instance.MmToMtFactor;
        else
            btnHeight = Info.Height * Singleton<ConfigManager>.Instance.MmToMtFactor;

		// The button is moved one product depth out from the pivot, toward the room, and turned to
		// face the room. Left-wall products move +x with the button at -90 degrees around y, front
		// products move -z with no turn, and right-wall products move -x with the button at +90
		// degrees. Width is always the product width.
		if (Info.Placement == ProductInfo.ProductPlacement.Left)
		{
			Vector3 pos = transform.position;
			pos.x += Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
            Vector3 rotY = m_ProductBtnUI.transform.eulerAngles;
            rotY.y = -90;
            m_ProductBtnUI.transform.eulerAngles = rotY;
			m_ProductBtnUI.transform.position = pos;
			(m_ProductBtnUI.transform as RectTransform).sizeDelta = new Vector2(Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor, btnHeight);
		}
		else if (Info.Placement == ProductInfo.ProductPlacement.Front)
		{
			Vector3 pos = transform.position;
			pos.z -= Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
			m_ProductBtnUI.transform.position = pos;
			(m_ProductBtnUI.transform as RectTransform).sizeDelta = new Vector2(Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor, btnHeight);
		}
		else if (Info.Placement == ProductInfo.ProductPlacement.Right)
		{
			Vector3 pos = transform.position;
			pos.x -= Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor;
            Vector3 rotY = m_ProductBtnUI.transform.eulerAngles;
            rotY.y = 90;
            m_ProductBtnUI.transform.eulerAngles = rotY;
			m_ProductBtnUI.transform.position = pos;
			(m_ProductBtnUI.transform as RectTransform).sizeDelta = new Vector2(Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor, btnHeight);
		}
        yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Another way to place the button from the box collider's centre and size, for Left and Front
	/// placements only. A Left product uses half the box width on x and a Front product a quarter
	/// of the box depth on z, both with y at 0. Assigning the Vector3 size to sizeDelta drops z.
	/// </summary>
	void UpdateModuleBtn()
	{
		Vector3 center = GetComponent<BoxCollider>().center;
		Vector3 size = GetComponent<BoxCollider>().size;
		
		if (Info.Placement == ProductInfo.ProductPlacement.Left)
		{
			center.x = size.x / 2f;
            center.y = 0;
            Vector3 rotY = m_ProductBtnUI.transform.eulerAngles;
            rotY.y = -90;
            m_ProductBtnUI.transform.eulerAngles = rotY;
			
			m_ProductBtnUI.transform.position = transform.TransformPoint(center);
			(m_ProductBtnUI.transform as RectTransform).sizeDelta = size;
		}

		if (Info.Placement == ProductInfo.ProductPlacement.Front)
		{
			center.z = size.z / 4f;
            center.y = 0;
			
			m_ProductBtnUI.transform.position = transform.TransformPoint(center);
			(m_ProductBtnUI.transform as RectTransform).sizeDelta = size;
		}
	}


	/// <summary>
	/// Cleans up what this product created or registered: its tap button, its attached loft through
	/// the product manager, its additional shelves and its lightmap slots. The singleton null
	/// checks let this run while managers are already being destroyed, for example when the scene
	/// closes.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if (m_ProductBtnUI)
		{
			Destroy(m_ProductBtnUI);
		}

        if (LoftObj != null && Singleton<ProductManager>.Instance != null)
        {
            Singleton<ProductManager>.Instance.DestroyProduct( LoftObj.GetComponent<ProductBehaviour>() );
        }

        AdtnlShelvesInfo shelves = GetComponent<AdtnlShelvesInfo>();
        if (shelves != null)
        {
            shelves.ClearShelves();        
            shelves.HideAvailableSpaces();
        }

        if (LMInfoOffsetIndex != 0 && Singleton<LightmapsManager>.Instance != null)
        {
            Singleton<LightmapsManager>.Instance.RemoveLightmap(LMInfoOffsetIndex);
        }
        // For Wardrobe and BaseTVUnit the exterior slot is freed as well. Other families only
        // release the interior slot here.
        if (Info.Family == ProductInfo.ProductFamily.Wardrobe || Info.Family == ProductInfo.ProductFamily.BaseTVUnit)  // exterior also needs LM
        {
            if (LMInfoOffsetIndex_Ext != 0 && Singleton<LightmapsManager>.Instance != null)
            {
                Singleton<LightmapsManager>.Instance.RemoveLightmap(LMInfoOffsetIndex_Ext);
            }
        }
	}

	/// <summary>
	/// Applies the door finish material to the right material slot of each door mesh, only when the
	/// finish manager treats this product's finish as a wardrobe finish. Slot 1 is used for loft
	/// families and for 1050 mm wide units that are 1800 or 1950 mm tall. Every other product uses
	/// slot 0. For example, a 1050 × 1950 wardrobe writes slot 1 and a 900 × 1950 wardrobe writes
	/// slot 0.
	/// </summary>
	protected virtual void UpdateDoorMaterial()
	{
        if (Singleton<FinishManager>.Instance.IsWardrobeFinish(this))
        {
            int index = 0;
            if (Info.Family == ProductInfo.ProductFamily.Loft || 
                Info.Family == ProductInfo.ProductFamily.HangingLoft ||
                Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft )
            {
                index = 1;
            }
            else if (Info.Width == 1050)
            {
                if (Info.Height == 1800 || Info.Height == 1950)
                {
                    index = 1;
                }
            }
            // This finish family uses its own material, tinted to 60 percent brightness: a warm
            // bronze tint when FinishOnly is Bronze and grey otherwise. The tint is written to the
            // referenced material itself, so every renderer sharing that material changes with it.
            if (Info.FinishFamily == "Bonneville")
            {
                Material bcMat = m_BonnevilleMaterial;
                if (Info.FinishOnly == "Bronze")
                {
                    bcMat.color = new Color32(242, 202, 162, 255) * 0.6f;
                }
                else
                {
                    bcMat.color = Color.white * 0.6f;
                }
                if (Info.Family != ProductInfo.ProductFamily.Loft && Info.Family != ProductInfo.ProductFamily.HangingLoft)
                {
                    if (Info.DoorStyle == ProductInfo.DoorType.Swinging)
                    {
                        if (Info.TwoDoor)
                        {
                            // Renderer.materials returns a copy of the array, so the edited array
                            // has to be assigned back for the slot change to take effect. The same
                            // applies to every write of this kind in this class.
                            m_LeftDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_LeftDoor.GetComponent<Renderer>().materials, index, bcMat);
                        }
                        else
                        {
                            // On single-door units the left door's finish is on its first child,
                            // not on the door object itself.
                            m_LeftDoor.transform.GetChild(0).GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_LeftDoor.transform.GetChild(0).GetComponent<Renderer>().materials, index, bcMat);
                        }
                        m_RightDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_RightDoor.GetComponent<Renderer>().materials, index, bcMat);
                    }
                    else
                    {
                        m_SlidingDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_SlidingDoor.GetComponent<Renderer>().materials, index, bcMat);
                    }
                }
                 else
                {
                    // Loft doors keep the finished single-door mesh on the right door's first
                    // child, the reverse of the wardrobe layout above.
                    if (Info.TwoDoor)
                    {
                        m_RightDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_RightDoor.GetComponent<Renderer>().materials, index, bcMat);
                    }
                    else
                    {
                        m_RightDoor.transform.GetChild(0).GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_RightDoor.transform.GetChild(0).GetComponent<Renderer>().materials, index, bcMat);
                    }
                    m_LeftDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_LeftDoor.GetComponent<Renderer>().materials, index, bcMat);
                }
            }
            else
            {
                if (Info.Family == ProductInfo.ProductFamily.Loft ||
                    Info.Family == ProductInfo.ProductFamily.HangingLoft )
                {
                    if (Info.TwoDoor)
                    {
                        m_RightDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_RightDoor.GetComponent<Renderer>().materials, index, m_ModifiableMaterialList[0]);
                    }
                    else
                    {
                        m_RightDoor.transform.GetChild(0).GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_RightDoor.transform.GetChild(0).GetComponent<Renderer>().materials, index, m_ModifiableMaterialList[0]);
                    }
                    m_LeftDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_LeftDoor.GetComponent<Renderer>().materials, index, m_ModifiableMaterialList[0]);
                }
                else
                {
                    // In the general case a mirrored side gets the mirror material in place of the
                    // finish. That keeps a mirror from being painted over when the finish changes.
                    if (Info.TwoDoor)
                    {
                        if (Info.DoorStyle == ProductInfo.DoorType.Swinging)
                        {
                            if (HasLeftMirror)
                            {
                                m_LeftDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                            }
                            else
                            {
                                m_LeftDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_LeftDoor.GetComponent<Renderer>().materials, index, m_ModifiableMaterialList[0]);
                            }
                        }
                        else
                        {
                            if (HasLeftMirror)
                            {
                                m_SlidingDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                            }
                            else
                            {
                                m_SlidingDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_SlidingDoor.GetComponent<Renderer>().materials, index, m_ModifiableMaterialList[0]);
                            }
                        }
                    }
                    else
                    {
                        // KidsWardrobe single-door units skip this step. The family is also
                        // excluded from the right-door step below.
                        if (Info.Family != ProductInfo.ProductFamily.KidsWardrobe)
                        {
                            if (!Info.HandleOnLeft)
                            {
                                m_LeftDoor.transform.GetChild(0).GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_LeftDoor.transform.GetChild(0).GetComponent<Renderer>().materials, index, m_ModifiableMaterialList[0]);
                            }
                            else
                            {
                                m_RightDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_RightDoor.GetComponent<Renderer>().materials, index, m_ModifiableMaterialList[0]);
                            }
                        }
                    }
                    if (Info.Family != ProductInfo.ProductFamily.Loft &&
                        Info.Family != ProductInfo.ProductFamily.HangingLoft &&
                        Info.Family != ProductInfo.ProductFamily.KidsWardrobe)
                    {
                        if (HasRightMirror)
                        {
                            m_RightDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                        }
                        else
                        {
                            m_RightDoor.GetComponent<Renderer>().materials = UpdateAppropriateMaterial(m_RightDoor.GetComponent<Renderer>().materials, index, m_ModifiableMaterialList[0]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes updatedMat into slot index of the given array and returns that same array, so the
    /// caller can assign it back to the renderer. An index beyond the array throws.
    /// </summary>
    protected virtual Material[] UpdateAppropriateMaterial(Material[] materials, int index, Material updatedMat)
    {
        materials[index] = updatedMat;
        return materials;
    }
    GameObject m_LeftKeyHole;
    GameObject m_RightKeyHole;
    [SerializeField] protected GameObject m_KeyHoleObject;
    /// <summary>
    /// Wardrobes only. The two keyhole objects are created on first use and kept after that.
    /// Two-door units show one keyhole under the right handle. Single-door units show one under
    /// each handle, but only the handle on the active door parent is visible. The local offset is
    /// the same in every case.
    /// </summary>
    public void UpdateKeyHole()
    {
        if (Info.Family != ProductInfo.ProductFamily.Wardrobe)
            return;

        if (m_RightKeyHole == null)
        {
             m_RightKeyHole = Instantiate(m_KeyHoleObject);
        }
        if (m_LeftKeyHole == null)
        {
            m_LeftKeyHole = Instantiate(m_KeyHoleObject);
        }
        
        if (Info.TwoDoor)
        {
            m_RightKeyHole.SetActive(true);
            m_RightKeyHole.transform.SetParent(m_RightDoorHandle.transform);
            m_RightKeyHole.transform.localPosition = new Vector3(0f, -0.16f, 0.02f);
            m_RightKeyHole.transform.localEulerAngles = Vector3.zero;
            m_LeftKeyHole.SetActive(false);
        }
        else
        {
            m_RightKeyHole.SetActive(true);
            m_RightKeyHole.transform.SetParent(m_RightDoorHandle.transform);
            m_RightKeyHole.transform.localPosition = new Vector3(0f, -0.16f, 0.02f);
            m_RightKeyHole.transform.localEulerAngles = Vector3.zero;
            m_LeftKeyHole.SetActive(true);
            m_LeftKeyHole.transform.SetParent(m_LeftDoorHandle.transform);
            m_LeftKeyHole.transform.localPosition = new Vector3(0f, -0.16f, 0.02f);
            m_LeftKeyHole.transform.localEulerAngles = Vector3.zero;
        }
        
    }

    /// <summary>
    /// True only for loft families in the listed finish families or finish combinations.
    /// ChangeFinish then halves the horizontal texture tiling; a tiling x of 2 becomes 1.
    /// </summary>
    private bool RequireTilingValueUpdate()
    {
        if (Info.Family == ProductInfo.ProductFamily.Loft || 
            Info.Family == ProductInfo.ProductFamily.HangingLoft)
        {
            if (Info.FinishFamily == "Daintree" || Info.FinishFamily == "Warren" || 
                (Info.FinishFamily == "MacKenzie" &&
                 (Info.FinishOnly == "Walnut+Champagne" || Info.FinishOnly == "Wenge+Silver"))
                )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Puts the exposed-side finish from the finish manager on every material slot of the first
    /// renderer under the shell. This applies to wardrobe and loft families only. The material is
    /// loaded from Resources by name, so a finish with no matching asset gives null slots.
    /// </summary>
    private void UpdateExteriorMaterials()
    {
        if (Info.Family == ProductInfo.ProductFamily.Wardrobe ||
            Info.Family == ProductInfo.ProductFamily.CornerWardrobe ||
            Info.Family == ProductInfo.ProductFamily.Loft ||
            Info.Family == ProductInfo.ProductFamily.HangingLoft ||
            Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
        {
		    string exposedSideFinish = Singleton<FinishManager>.Instance.GetExposedSideFinish(Info);
		    Material mat = Resources.Load<Material>("FinishMaterials/" + exposedSideFinish);
		    // sharedMaterials returns a copy of the array, which is filled and then assigned back.
		    Material[] materials = m_Shell.GetComponentInChildren<Renderer>().sharedMaterials;
		    for (int i = 0 ; i < materials.Length ; ++i)
		    {
			    materials[i] = mat;
		    }
		    m_Shell.GetComponentInChildren<Renderer>().sharedMaterials = materials;
        }
    }

    /// <summary>
    /// Empty hook that subclasses can override. Nothing in this class calls it.
    /// </summary>
    protected virtual void UpdateInteriorMaterial(Material finishMaterial, bool isPrimaryFinish)
    {
    }

    /// <summary>
    /// Applies the primary finish. Info.Finish is stored, and the exterior shell is reskinned. Each
    /// modifiable material then takes the finish's shader and properties, with tiling halved when
    /// needed. After that come mirrors, keyholes, the rotation property for TV units, the config
    /// manager's current finish, handles and aluminium frames, and last the attached loft and top
    /// unit. Handles and frames run after the finish is stored because they read Info.FinishFamily.
    /// </summary>
    public void ChangeFinish( Texture2D tex, string finishName )
    { // finishName is "WoodFamily+WoodFinish"
        // Unused assets are unloaded and the garbage collector is run before the finish materials
        // load, to lower peak memory during the swap.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Debug.Log("Changing finish to " + finishName);
        Info.Finish = finishName;

        UpdateExteriorMaterials();

        for ( int i = 0 ; i < m_ModifiableMaterialList.Length ; ++i )
        {
            Material objMat = m_ModifiableMaterialList[i];
            // The finish asset is loaded again for every modifiable material and unloaded once its
            // properties have been copied. The shared material keeps the copied values and does
            // not refer to the loaded asset.
            Material finishMat = Resources.Load<Material>("FinishMaterials/" + finishName);

            // The shader is set first, so CopyPropertiesFromMaterial copies into a material with
            // the same property layout as the source.
            objMat.shader = finishMat.shader;
            objMat.CopyPropertiesFromMaterial(finishMat);
            if (RequireTilingValueUpdate())
            {
                Vector2 tile = objMat.mainTextureScale;
                tile.x *= 0.5f;
                objMat.mainTextureScale = tile;
            }
            Resources.UnloadAsset(finishMat);
        }

		UpdateMirrors();			// update mirrors also assigns finish
        UpdateKeyHole();

        for (int i = 0; i < m_ModifiableMaterialList.Length; i++)
        {
            Material materialObj = m_ModifiableMaterialList[i];
            // BaseTVUnit materials get a _Rotation of 1.57 for two of the finish families and 0
            // for all others. The value is reset on every call, so switching away from those
            // families clears it.
            if (Info.Family == ProductInfo.ProductFamily.BaseTVUnit)
            {
                if (Info.FinishFamily == "Daintree" || Info.FinishFamily == "Warren")
                {
                    materialObj.SetFloat("_Rotation", 1.57f);
                }
                else
                {
                    materialObj.SetFloat("_Rotation", 0f);
                }
            }
        }

        Singleton<ConfigManager>.Instance.SetCurrentFinish(Info.Family, Info.FinishFamily, Info.FinishOnly);
        UpdateDoorHandles();
        UpdateAluminiumFrames();

        // A corner wardrobe's loft has its own ChangeFinish with the same texture and name. Any
        // other loft is handed to the finish manager, which is expected to pick the finish up from
        // this product.
        if (LoftObj != null)
        {
            if (Info.Family == ProductInfo.ProductFamily.CornerWardrobe)
            {
                LoftObj.GetComponentInChildren<CornerWardrobeLoftBehaviour>().ChangeFinish(tex, finishName);
            }
            else
            {
                Singleton<FinishManager>.Instance.ChangeFinish(LoftObj.GetComponentInChildren<WardrobeLoftBehaviour>());
            }
        }
		// The top unit only gets the finish name copied into its Info here. Its scene objects are
		// not restyled.
		if (Info.TopObj != null)
		{
			Info.TopObj.Finish = Info.Finish;
		}
    }

    /// <summary>
    /// For wardrobe and loft families, a handle is shown only when the finish family is neither of
    /// the two families without handles and that side has no mirror. A null handle is skipped.
    /// </summary>
    private void UpdateDoorHandles()
    {
        if (Info.Family == ProductInfo.ProductFamily.Wardrobe ||
            Info.Family == ProductInfo.ProductFamily.Loft ||
            Info.Family == ProductInfo.ProductFamily.HangingLoft ||
            Info.Family == ProductInfo.ProductFamily.CornerWardrobe ||
            Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
        {
            if (m_LeftDoorHandle != null)
                m_LeftDoorHandle.SetActive(Info.FinishFamily != "MacKenzie" && Info.FinishFamily != "Bonneville" && !HasLeftMirror);
            if (m_RightDoorHandle != null)
                m_RightDoorHandle.SetActive(Info.FinishFamily != "MacKenzie" && Info.FinishFamily != "Bonneville" && !HasRightMirror);
        }
    }

    /// <summary>
    /// Decides which door frames exist. Both frames are added for the two special finish families
    /// or when both sides are mirrored. A single mirrored side gets one frame. With no mirrors both
    /// frames are removed. This covers Wardrobe, CornerWardrobe, Loft and HangingLoft;
    /// CornerWardrobeLoft is not included.
    /// </summary>
    private void UpdateAluminiumFrames()
    {
        if (Info.Family == ProductInfo.ProductFamily.Wardrobe ||
            Info.Family == ProductInfo.ProductFamily.CornerWardrobe ||
            Info.Family == ProductInfo.ProductFamily.Loft ||
            Info.Family == ProductInfo.ProductFamily.HangingLoft)
        {
            if (Info.FinishFamily == "MacKenzie" || Info.FinishFamily == "Bonneville" ||
                (HasLeftMirror && HasRightMirror))
            {
                AddLeftFrame();
                AddRightFrame();
            }
            else if (HasLeftMirror)
            {
                AddLeftFrame();
                RemoveRightFrame();
            }
            else if (HasRightMirror)
            {
                RemoveLeftFrame();
                AddRightFrame();
            }
            else
            {
                RemoveLeftFrame();
                RemoveRightFrame();
            }
        }
    }

    /// <summary>
    /// Replaces the left door frame with a new copy of the frame model that the frame manager
    /// chooses for this product. A hanging loft's frame goes under the door pivot and copies the
    /// model's local transform. Any other frame goes under the left door, shifted one door width
    /// along -x, a full width for a single door and half a width for two doors, plus 1 mm on x and
    /// z. Its scale is widened slightly on x and set to 1.5 on z. The frame is put on the Doors
    /// layer, the same layer UpdateSize gives the shell and sliding door.
    /// </summary>
    protected virtual void AddLeftFrame()
    {
        WardrobeFrameManager.HeightPairInfo frameModelInfo = Singleton<WardrobeFrameManager>.Instance.GetFrameModelPairInfo(this);
        if (leftFrame != null)
            Destroy(leftFrame);

        leftFrame = Instantiate(frameModelInfo.LeftDoorFrameModel);
        if (Info.Family == ProductInfo.ProductFamily.HangingLoft)
        {
            Transform trans = frameModelInfo.LeftDoorFrameModel.transform;
            leftFrame.transform.SetParent(m_LeftDoorParent.transform, true);
            leftFrame.transform.localPosition = trans.localPosition;
            leftFrame.transform.localEulerAngles = trans.localEulerAngles;
            leftFrame.transform.localScale = trans.localScale;
        }
        else
        {
            leftFrame.transform.SetParent(m_LeftDoor.transform, false);
		    leftFrame.transform.localPosition = Vector3.left * Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * (Info.TwoDoor ? 0.5f : 1.0f) + 
                            ( Vector3.left * 0.001f + Vector3.forward * 0.001f );
		    leftFrame.transform.localRotation = Quaternion.AngleAxis( 0, Vector3.up);
		    leftFrame.transform.localScale = Vector3.one + Vector3.right * 0.004f + Vector3.forward * 0.5f;
        }
        NorvanorUtil.SetLayerRecursively(leftFrame, LayerMask.NameToLayer("Doors"));
    }

    /// <summary>
    /// Removal is refused for the two special finish families, so their frames stay even when a
    /// mirror is removed.
    /// </summary>
    protected virtual void RemoveLeftFrame()
    {
        if (leftFrame != null && Info.FinishFamily != "MacKenzie" && Info.FinishFamily != "Bonneville")
            Destroy(leftFrame);
    }

    /// <summary>
    /// Same as AddLeftFrame for the right door. This frame sits at the door's pivot with only the 1
    /// mm offsets, and its x widening is slightly different.
    /// </summary>
    protected virtual void AddRightFrame()
    {
        WardrobeFrameManager.HeightPairInfo frameModelInfo = Singleton<WardrobeFrameManager>.Instance.GetFrameModelPairInfo(this);
        if (rightFrame != null)
            Destroy(rightFrame);

        rightFrame = Instantiate(frameModelInfo.RightDoorFrameModel);
        if (Info.Family == ProductInfo.ProductFamily.HangingLoft)
        {
            Transform trans = frameModelInfo.RightDoorFrameModel.transform;
            rightFrame.transform.SetParent(m_RightDoorParent.transform, true);
            rightFrame.transform.localPosition = trans.localPosition;
            rightFrame.transform.localEulerAngles = trans.localEulerAngles;
            rightFrame.transform.localScale = trans.localScale;
        }
        else
        {
            rightFrame.transform.SetParent(m_RightDoor.transform, false);		
            rightFrame.transform.localPosition = Vector3.left * 0.001f + Vector3.forward * 0.001f;
            rightFrame.transform.localRotation = Quaternion.AngleAxis( 0, Vector3.up);
            rightFrame.transform.localScale = Vector3.one + Vector3.right * 0.0041f + Vector3.forward * 0.5f;
        }
        NorvanorUtil.SetLayerRecursively(rightFrame, LayerMask.NameToLayer("Doors"));
    }

    protected virtual void RemoveRightFrame()
    {
        if (rightFrame != null && Info.FinishFamily != "MacKenzie" && Info.FinishFamily != "Bonneville")
            Destroy(rightFrame);
    }
    /// <summary>
    /// The currently created frame objects, or null. AddLeftFrame and AddRightFrame replace them,
    /// and RemoveLeftFrame and RemoveRightFrame destroy them.
    /// </summary>
    protected GameObject leftFrame;
    protected GameObject rightFrame;

    /// <summary>
    /// Applies the secondary finish to the second material list in the same way as ChangeFinish,
    /// without the tiling, mirror, handle or loft steps. The finish name is stored and passed on to
    /// the top unit.
    /// </summary>
    public void ChangeFinish2( Texture2D tex, string finishName )
    {
        Resources.UnloadUnusedAssets();
        GC.Collect();
        Info.Finish2 = finishName;
        
        foreach (Material objMat in m_ModifiableMaterialList2)
        {
            Material finishMat = Resources.Load<Material>("FinishMaterials/" + finishName);
            
            objMat.shader = finishMat.shader;
            objMat.CopyPropertiesFromMaterial(finishMat);
            Resources.UnloadAsset(finishMat);
        }
        Singleton<ConfigManager>.Instance.SetCurrentFinish2(Info.Family, Info.FinishFamily2, Info.FinishOnly2);
		if (Info.TopObj != null)
		{
			Info.TopObj.Finish2 = Info.Finish2;
		}
    }

    /// <summary>
    /// Puts a texture on every shared material, under this object, that is the very same asset as
    /// matToMatch. The change is on the shared asset, so other objects using it change as well.
    /// </summary>
    private void ChangeTexture( Material matToMatch, Texture2D tex )
    {
        Renderer[] rendererComps = GetComponentsInChildren<Renderer>();
        foreach ( Renderer rendererComp in rendererComps )
        {
            for ( int i = 0 ; i < rendererComp.sharedMaterials.Length ; ++i )
            {
                if ( rendererComp.sharedMaterials[i] == matToMatch )
                {
                    Debug.Log("Matched material found");
                    rendererComp.sharedMaterials[i].mainTexture = tex;
                }
            }
        }
    }

    // interiors
    public virtual void ChangeInterior(int interiorIndex)
    {
        Info.InteriorIndex = interiorIndex;
        InteriorsManager.ModelDepthPair modelPair = Singleton<InteriorsManager>.Instance.GetModelDepthPair(this);



        ReplaceObject(ref m_Interior, Instantiate(modelPair.MainInteriorObj), modelPair.MainInteriorObj.transform);

        if (!m_ShowingInteriors)
            ShowInteriors(true);

        AdtnlShelvesInfo shelves = GetComponent<AdtnlShelvesInfo>();
        if (shelves != null)
        {
            shelves.ClearShelves();        
            shelves.HideAvailableSpaces();
            Destroy(shelves);
        }

        CheckAndAddLightmaps();
    }

    /// <summary>
    /// Resizes the wall and floor shadows from the product's size. Wall shadow height is 2.8 for
    /// 1800 mm, 3.3 for 1950 mm and 3.8 otherwise, and 0.13 less for families other than Wardrobe,
    /// so a 1950 mm corner unit gets 3.17. Lofts always use 1.45. Floor shadow depth is 1.1 - (600
    /// - Depth) × 0.0022, plus 0.12 at exactly 600 mm. A 500 mm depth gives 0.88 and a 600 mm depth
    /// gives 1.22. Floor shadow width is 0.2 less than wall shadow width.
    /// </summary>
    protected virtual void UpdateShadows()
    {
        // derived from wallshadow scale
        float wallShadowYScale = (Info.Height == 1800) ? 2.8f : ((Info.Height == 1950) ? 3.3f : 3.8f);
        if (Info.Family != ProductInfo.ProductFamily.Wardrobe)	// cornerwarbobe height is 1950 - 0.13
            wallShadowYScale -= 0.13f;

        if (Info.Family == ProductInfo.ProductFamily.HangingLoft || Info.Family == ProductInfo.ProductFamily.Loft)
        {
            // make it a litter far from the wall to prevent z fighting
            Vector3 wallShadolocalPosition= m_WallShadow.localPosition;
            wallShadolocalPosition.y = 0.441f;
            m_WallShadow.localPosition = wallShadolocalPosition;

            wallShadowYScale = 1.45f;
        }

		m_WallShadow.localScale = new Vector3(Info.Width * m_ShadowWidthPerMm, wallShadowYScale, 1f);
        m_FloorShadow.localScale = new Vector3(Info.Width * m_ShadowWidthPerMm - 0.2f, 1.1f - (600-Info.Depth) * 0.0022f + (Info.Depth == 600 ? 0.12f: 0), 1f);

	}

	/// <summary>
	/// Rebuilds the product after a size change. New shell and interior models replace the old
	/// ones, the door pivots are moved, and then the doors and handles are replaced under them.
	/// Then door style, mirrors and finish are reapplied, and the doors go back to their current
	/// open state. Loft size, shelves, lightmaps, shadows, handles, keyholes, saved shelf positions
	/// and the exterior material follow. Door anchors have to move before the doors, because the
	/// doors are placed relative to their pivots.
	/// </summary>
	public virtual void UpdateSize()
	{
		InteriorsManager.ModelDepthPair modelPair = Singleton<InteriorsManager>.Instance.GetModelDepthPair(this);

		ReplaceObject(ref m_Shell, Instantiate(modelPair.MainShellObj), modelPair.MainShellObj.transform);
		ReplaceObject(ref m_Interior, Instantiate(modelPair.MainInteriorObj), modelPair.MainInteriorObj.transform);
		UpdateDoorAnchors();
		// Each copy from Instantiate is named with a (Clone) suffix. The remapped lightmap paths
		// in UpdateLMInfoCompValues look for those names.
		ReplaceObject(ref m_LeftDoor, Instantiate(modelPair.MainLeftDoorObj), modelPair.MainLeftDoorObj.transform, false, true, true);
		ReplaceObject(ref m_LeftDoorHandle, Instantiate(modelPair.LeftHandle), modelPair.LeftHandle.transform, true, false, true);
		ReplaceObject(ref m_RightDoor, Instantiate(modelPair.MainRightDoorObj), modelPair.MainRightDoorObj.transform, false, true, false);
		ReplaceObject(ref m_RightDoorHandle, Instantiate(modelPair.RightHandle), modelPair.RightHandle.transform, true);
		ReplaceObject(ref m_SlidingDoor, Instantiate(modelPair.SlidingDoorObj), modelPair.SlidingDoorObj.transform);
        NorvanorUtil.SetLayerRecursively(m_SlidingDoor, LayerMask.NameToLayer("Doors"));
        NorvanorUtil.SetLayerRecursively(m_Shell, LayerMask.NameToLayer("Doors"));

        UpdateDoorStyle(Info.SlidingDoorPos);
        Singleton<GUIManager>.Instance.UpdateMirrorButton(this);
        Singleton<DecalsManager>.Instance.UpdateRemoveButtonState(this);
		// Mirror handling comes after UpdateDoorStyle, because it writes materials on the new door
		// objects, which can only get their style once they exist.
		UpdateMirrors();					// assigns finish also
		// The new doors start in their model's pose, so the current open or closed state is
		// applied to them again.
		ShowInteriors(m_ShowingInteriors);

		if (LoftObj != null)
		{
			LoftObj.GetComponent<WardrobeLoftBehaviour>().UpdateLoftSize(Info);
		}

		// Any additional shelves were fitted to the old size, so they are removed.
		UpdateAdditionalShelves();

        if (Info.Family == ProductInfo.ProductFamily.Wardrobe || 
			Info.Family == ProductInfo.ProductFamily.Loft ||
			Info.Family == ProductInfo.ProductFamily.HangingLoft)
        {
            CheckAndAddLightmaps();
        }

		if (Info.Family == ProductInfo.ProductFamily.Wardrobe || 
			Info.Family == ProductInfo.ProductFamily.HangingLoft ||
			Info.Family == ProductInfo.ProductFamily.Loft)
		{
			UpdateShadows();
		}

        UpdateDoorHandles();
        UpdateKeyHole();

        // Runs after the shelves are removed, so Info records only the tagged shelf children still
        // under the root.
        UpdateNumAdtnlShelves();

        UpdateExteriorMaterials();
    }

    /// <summary>
    /// Registers the product with the lightmap manager, or updates its existing slot, then loads
    /// saved lightmap data from Resources. The path is LMPrefabs/&lt;type&gt;/&lt;resource
    /// name&gt;_saved_LMInfo, and both loft families use the Loft folder. Lightmap components are
    /// rebuilt only when an interior exists and that data is found. Wardrobe and loft families get
    /// an interior component and an exterior component on the root. Bookshelves and wall units put
    /// theirs on the interior's parent. Other families put theirs on the interior.
    /// </summary>
    public virtual void CheckAndAddLightmaps()
    {
        if (LMInfoOffsetIndex == 0)
        {
            Singleton<LightmapsManager>.Instance.AddLightmap( this );
        }
        else
        {
            Singleton<LightmapsManager>.Instance.UpdateLightmap( this );
        }

        string type = Info.Family == ProductInfo.ProductFamily.Loft || 
                      Info.Family == ProductInfo.ProductFamily.HangingLoft ? 
                      "Loft" : Info.Family.ToString();

        string resourcesLmPrefabPath = "LMPrefabs/" + type + "/" + GetResourceName() + "_saved_LMInfo";
print("LMprefab path: " +  resourcesLmPrefabPath );
        LmInfoComp lmPrefab = Resources.Load<LmInfoComp>( resourcesLmPrefabPath );
        if (m_Interior != null && lmPrefab != null)
        {
            LmInfoComp newLmInfo = null;
            if (Info.Family == ProductInfo.ProductFamily.Wardrobe ||
                Info.Family == ProductInfo.ProductFamily.Loft ||
                Info.Family == ProductInfo.ProductFamily.HangingLoft
                )
            {
                // DestroyImmediate removes the old component at once, so only the new component
                // added next is on the object. A deferred Destroy would leave both on it until the
                // end of the frame.
                DestroyImmediate(m_Interior.GetComponent<LmInfoComp>());
                newLmInfo = m_Interior.AddComponent<LmInfoComp>();
                string resourcesExterLmPrefabPath = "LMPrefabs/" + type + "/" + GetResourceName(true) + "_saved_LMInfo";
print("LMprefab path: " +  resourcesExterLmPrefabPath );
                LmInfoComp lmExterPrefab = Resources.Load<LmInfoComp>(resourcesExterLmPrefabPath);

                if (lmExterPrefab != null && (Info.Family == ProductInfo.ProductFamily.Loft || 
                    Info.Family == ProductInfo.ProductFamily.HangingLoft))
                {
                    // The saved exterior data for lofts names objects as they are in the source
                    // model, so the names are changed to match the cloned hierarchy built by
                    // UpdateSize.
                    lmExterPrefab = UpdateLMInfoCompValues(lmExterPrefab);
                }

                LmInfoComp exteriorLmInfo = null;
                DestroyImmediate(gameObject.GetComponent<LmInfoComp>());
                exteriorLmInfo = gameObject.AddComponent<LmInfoComp>();
                if (lmExterPrefab != null)
                    lmExterPrefab.CopyTo( exteriorLmInfo );
                // The exterior component is added and applied even when no saved exterior data was
                // found. It then only carries the exterior slot.
                exteriorLmInfo.LmIndexOffset = LMInfoOffsetIndex_Ext;
                exteriorLmInfo.Apply();
            }
            else if (Info.Family == ProductInfo.ProductFamily.Bookshelf ||
                     Info.Family == ProductInfo.ProductFamily.WallUnit ||
                     Info.Family == ProductInfo.ProductFamily.StudyWallUnit)
            {
                DestroyImmediate(m_Interior.transform.parent.GetComponent<LmInfoComp>());
                newLmInfo = m_Interior.transform.parent.gameObject.AddComponent<LmInfoComp>();
            }
            else
            {
                DestroyImmediate(m_Interior.GetComponent<LmInfoComp>());
                newLmInfo = m_Interior.AddComponent<LmInfoComp>();
            }
            lmPrefab.CopyTo(newLmInfo);
            newLmInfo.LmIndexOffset = LMInfoOffsetIndex;
            newLmInfo.Apply();
        }
    }

    /// <summary>
    /// Rewrites the object paths in the loaded lightmap data, in place, so they point at cloned
    /// objects. Exterior becomes Exterior(Clone), or a nested path for the 750 × 500 size. LeftDoor
    /// goes under LeftDoorParent. RightDoor goes one level deeper on single-door units, where the
    /// mesh sits on the door's child. Other names are left as they are.
    /// </summary>
    private LmInfoComp UpdateLMInfoCompValues(LmInfoComp lmInfo)
    {
        List<LmInfoComp.SavedLmInfo> lmInfoList = lmInfo.SavedLmInfoList;
        foreach (LmInfoComp.SavedLmInfo lmInfoValue in lmInfoList)
        {
            switch (lmInfoValue.NameInHierarchy)
            {
                case "Exterior":
                if (Info.Width == 750 && Info.Depth == 500)
                {
                    lmInfoValue.NameInHierarchy = "Exterior/Exterior(Clone)";
                }
                else
                {
                    lmInfoValue.NameInHierarchy = "Exterior(Clone)";
                }
                break;

                case "LeftDoor":
                    lmInfoValue.NameInHierarchy = "LeftDoorParent/LeftDoor(Clone)";
                    break;

                case "RightDoor":
                    if (Info.TwoDoor)
                    {
                        lmInfoValue.NameInHierarchy = "RightDoorParent/RightDoor(Clone)";
                    }
                    else
                    {
                        lmInfoValue.NameInHierarchy = "RightDoorParent/RightDoor(Clone)/RightDoor";
                    }
                    break;
                default:
                    break;
            }
        }
        return lmInfo;
    }

    /// <summary>
    /// Builds the size key for resource lookups. For example, width 900, height 2100, depth 600 and
    /// interior 2 give "900W-2100H-600D_2" for interiors, and "900W-2100H-600D_SlidingExt" for the
    /// exterior of a sliding unit. A swinging unit's exterior key has no suffix. A hanging loft
    /// leaves out height and interior and gets "900W-600D_Ext" for its exterior.
    /// </summary>
    public virtual string GetResourceName(bool isExternal = false)
    {
        string productResourceName = string.Empty;
        productResourceName += Info.Width.ToString() + "W";
        if (Info.Family != ProductInfo.ProductFamily.HangingLoft)
        {
            productResourceName += "-";
            productResourceName += Info.Height.ToString() + "H";
        }
        productResourceName += "-";
        productResourceName += Info.Depth.ToString() + "D";
        if (Info.Family != ProductInfo.ProductFamily.HangingLoft && !isExternal)
        {
            productResourceName += "_";
            productResourceName += Info.InteriorIndex.ToString();
        }
        else if (Info.Family != ProductInfo.ProductFamily.HangingLoft && isExternal)
        {
            if (Info.DoorStyle == ProductInfo.DoorType.Sliding)
            {
                productResourceName += "_SlidingExt";
            }
        }
        else if (Info.Family == ProductInfo.ProductFamily.HangingLoft && isExternal)
        {
            productResourceName += "_Ext";
        }
        Debug.Log(productResourceName);
        return productResourceName;
    }

	/// <summary>
	/// Removes the additional-shelves component completely, after clearing its shelves and markers.
	/// A product without one is left as it is.
	/// </summary>
	private void UpdateAdditionalShelves()
	{
        AdtnlShelvesInfo shelves = GetComponent<AdtnlShelvesInfo>();
        if ( shelves == null)
            return;

        shelves.ClearShelves();
        shelves.HideAvailableSpaces();
        Destroy(shelves);
	}

	/// <summary>
	/// Puts the left pivot at +Width/2 and the right pivot at -Width/2 on x, for a 900 mm unit ±450
	/// × f. Both sit 0.018 in front of the back on z. The depth comes from the config manager's
	/// current depth, not from Info.Depth.
	/// </summary>
	private void UpdateDoorAnchors()
	{
		m_LeftDoorParent.transform.localPosition = new Vector3(Info.Width * 0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor, 0, Singleton<ConfigManager>.Instance.CurrentDepth * Singleton<ConfigManager>.Instance.MmToMtFactor - 0.018f);
		m_RightDoorParent.transform.localPosition = new Vector3(-Info.Width * 0.5f * Singleton<ConfigManager>.Instance.MmToMtFactor, 0, Singleton<ConfigManager>.Instance.CurrentDepth * Singleton<ConfigManager>.Instance.MmToMtFactor - 0.018f);
	}

	/// <summary>
	/// Stretches the loft vertically to fill the space between the bottom section and the room
	/// height. The scale is (room height - bottom section height) / minimum loft height. Handles
	/// get the inverse y scale, so they keep their real size. For example, a scale of 2 gives
	/// handles 0.5, which multiplies back to 1.
	/// </summary>
	public virtual void UpdateLoftheight()
	{
        float scaleRatio = (Singleton<RoomResize>.Instance.NewHeight - Singleton<ConfigManager>.Instance.BottomSectionHeight) / Singleton<ConfigManager>.Instance.MinLoftHeight;
        Vector3 theScale = transform.localScale;
        theScale.y = scaleRatio;
        transform.localScale = theScale;

        if (m_LeftDoorHandle != null)
        {
            m_LeftDoorHandle.transform.localScale = new Vector3( 1f, 1f / theScale.y, 1f );
        }
        if (m_RightDoorHandle != null)
        {
            m_RightDoorHandle.transform.localScale = new Vector3( 1f, 1f / theScale.y, 1f );
        }
	}

    /// <summary>
    /// Same as the parameterless overload, but the y scale is passed in instead of being derived
    /// from the room height.
    /// </summary>
    public virtual void UpdateLoftheight(float yScale)
    {
        Vector3 theScale = transform.localScale;
        theScale.y = yScale;
        transform.localScale = theScale;

        if (m_LeftDoorHandle != null)
        {
            m_LeftDoorHandle.transform.localScale = new Vector3(1f, 1f / theScale.y, 1f);
        }
        if (m_RightDoorHandle != null)
        {
            m_RightDoorHandle.transform.localScale = new Vector3(1f, 1f / theScale.y, 1f);
        }
    }

	/// <summary>
	/// Swaps src for dest in src's place in the hierarchy: same parent, same sibling index and the
	/// parent's layer. Position comes from the model transform, except that doors get fixed offsets
	/// (zero for lofts) and handles get an x at the door's far edge. For a 900 mm two-door unit
	/// that is (450f - 0.02), made negative for the left door. Rotation and scale always come from
	/// the model. The ref argument is updated to point at the new object.
	/// </summary>
	private void ReplaceObject(ref GameObject src, GameObject dest, Transform trans, bool handle = false, bool isDoor = false, bool isLeftDoor = false)
	{
		// it's better to destroy later because imediate destroy causes all childs to be destroyed even if we dont want that to happen. e.g. Mirrors in doors being removed when changing doors
		Transform parent = src.transform.parent;
        // The index is read before the old object is removed, so the new one can take the same
        // place in the child order.
        int sibInd = src.transform.GetSiblingIndex();
        Transform toDestroy = src.transform;
        Destroy(toDestroy.gameObject);
		src = dest;
		src.transform.SetParent(parent);
        NorvanorUtil.SetLayerRecursively(src, parent.gameObject.layer);
        if (Info.Family == ProductInfo.ProductFamily.Loft || Info.Family == ProductInfo.ProductFamily.HangingLoft )
        {
            src.transform.localPosition = isDoor ? new Vector3( 0f, 0f, 0f ) : trans.localPosition;
        }
        else
        {
		    src.transform.localPosition = isDoor ? new Vector3(0f, 0.05f, 0.018f) : trans.localPosition;
        }
        // For 1050 mm wide units that are 1800 or 1950 mm tall, the left door keeps the 0.05
        // height offset but is not pushed forward on z.
        if (isDoor && isLeftDoor && Info.Width == 1050)
        {
            if (Info.Height == 1800 || Info.Height == 1950)
            {
                src.transform.localPosition = new Vector3(0, 0.05f, 0);
            }
        }
        // Handles are placed flat against the door plane at z 0 and inset 0.02 from the door edge.
        if (handle)
        {
            Vector3 pos = src.transform.localPosition;
            pos.z = 0;
            pos.x = (Info.Width * (Info.TwoDoor ? 0.5f : 1f) * Singleton<ConfigManager>.Instance.MmToMtFactor - 0.02f) * (isLeftDoor ? -1 : 1);
            src.transform.localPosition = pos;
        }
		// Rotation and scale are copied after position, because the door and handle cases above
		// only change position.
		src.transform.localEulerAngles = trans.localEulerAngles;
		src.transform.localScale = trans.localScale;
        src.transform.SetSiblingIndex(sibInd);
        src.SetActive(true);
	}
    
    /// <summary>
    /// Turns on the door objects that match the door style. A sliding wardrobe hides both pivots,
    /// stores the track position and puts the sliding door at -0.5 × Width on x, at the front of
    /// the unit's depth. The Third and Right tracks are 0.01 and 0.02 further forward, so the
    /// panels do not overlap in depth. A swinging unit, or any other family, shows both pivots for
    /// two doors, otherwise only the pivot on the side away from the handle, and hides the sliding
    /// door.
    /// </summary>
    public virtual void UpdateDoorStyle(ProductInfo.SlidingDoorPosition slidingDoorPos = ProductInfo.SlidingDoorPosition.Left)
    {
        if (Info.Family == ProductInfo.ProductFamily.Wardrobe)
        {
            if (Info.DoorStyle == ProductInfo.DoorType.Sliding)
            {
                Info.SlidingDoorPos = slidingDoorPos;
                m_LeftDoorParent.SetActive(false);
                m_RightDoorParent.SetActive(false);
                if (m_SlidingDoor != null)
                    m_SlidingDoor.SetActive(true);
                m_SlidingDoor.transform.localPosition = new Vector3(-Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor, 0.05f, Info.Depth * Singleton<ConfigManager>.Instance.MmToMtFactor);
                if (Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Left)
                {
                    Vector3 newPos = m_SlidingDoor.transform.localPosition;
                    newPos.x += Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.5f;
                    m_SlidingDoor.transform.localPosition = newPos;
                }
                else if (Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Third)
                {
                    Vector3 newPos = m_SlidingDoor.transform.localPosition;
                    newPos.x += Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.5f;
                    newPos.z += 0.01f;
                    m_SlidingDoor.transform.localPosition = newPos;
                }
                else if (Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Right)
                {
                    Vector3 newPos = m_SlidingDoor.transform.localPosition;
                    newPos.x += Info.Width * Singleton<ConfigManager>.Instance.MmToMtFactor * 0.5f;
                    newPos.z += 0.02f;
                    m_SlidingDoor.transform.localPosition = newPos;
                }
            }
            else if (Info.DoorStyle == ProductInfo.DoorType.Swinging)
            {
                if (Info.TwoDoor)
                {
                    m_LeftDoorParent.SetActive(true);
                    m_RightDoorParent.SetActive(true);
                }
                else if (!Info.HandleOnLeft)
                {
                    m_LeftDoorParent.SetActive(true);
                    m_RightDoorParent.SetActive(false);
                }
                else
                {
                    m_LeftDoorParent.SetActive(false);
                    m_RightDoorParent.SetActive(true);
                }
                if (m_SlidingDoor != null)
                    m_SlidingDoor.SetActive(false);
            }
        }
        else
        {
            if (Info.TwoDoor)
            {
                m_LeftDoorParent.SetActive(true);
                m_RightDoorParent.SetActive(true);
            }
            else if (!Info.HandleOnLeft)
            {
                m_LeftDoorParent.SetActive(true);
                m_RightDoorParent.SetActive(false);
            }
            else
            {
                m_LeftDoorParent.SetActive(false);
                m_RightDoorParent.SetActive(true);
            }
            m_SlidingDoor.SetActive(false);
        }
    }

    /// <summary>
    /// Flips the handle side and reapplies door style, handles and frames, then does the same for
    /// the attached loft. UpdateDoorStyle is called without an argument, so a sliding wardrobe's
    /// track position goes back to Left.
    /// </summary>
    public virtual void ChangeHandleSide()
    {
        Info.HandleOnLeft = !Info.HandleOnLeft;
        UpdateDoorStyle();
        UpdateDoorHandles();
        UpdateAluminiumFrames();

        if (LoftObj != null)
        {
            LoftObj.GetComponent<WardrobeLoftBehaviour>().ChangeHandleSide();
        }
    }

    /// <summary>
    /// Reapplies door materials from the mirror state for wardrobes. With swinging doors in the two
    /// special finish families, every door goes back to the default material. For other finishes,
    /// mirrored sides get the mirror material and unmirrored ones the default material. A
    /// single-door unit with either flag set is marked as mirrored on both sides, with a count of
    /// 2. Sliding doors get the default material for the special families and the mirror material
    /// when the count is above zero.
    /// </summary>
    private void UpdateMirrors()
    {
        if (Info.Family != ProductInfo.ProductFamily.Wardrobe)
            return;

        if (Info.DoorStyle == ProductInfo.DoorType.Swinging)
        {
            if (Info.FinishFamily == "Bonneville" || Info.FinishFamily == "MacKenzie")
            {
                if (Info.TwoDoor)
                {
                    m_LeftDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                    if (Info.Width == 1050)
                    {
                        if (Info.Height == 1800 || Info.Height == 1950)
                        {
                            // On 1050 mm units that are 1800 or 1950 mm tall, the right door mesh
                            // has the door face in material slot 1, so only that slot is replaced.
                            // The same pattern is used wherever a right door gets a mirror or the
                            // default material.
                            Material[] fullMat = m_RightDoor.GetComponent<Renderer>().materials;
                            fullMat[1] = defaultDoorMaterial;
                            m_RightDoor.GetComponent<Renderer>().materials = fullMat;
                        }
                        else
                        {
                            m_RightDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                        }
                    }
                    else
                    {
                        m_RightDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                    }
                }
                else
                {
                    m_LeftDoor.GetComponentsInChildren<Renderer>(true)[0].material = defaultDoorMaterial;
                    m_RightDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                }
            }
            else
            {
                if (Info.TwoDoor)
                {
                    if (m_NumMirrors == 2)
                    {
                        m_LeftDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                        if (Info.Width == 1050)
                        {
                            if (Info.Height == 1800 || Info.Height == 1950)
                            {
                                Material[] fullMat = m_RightDoor.GetComponent<Renderer>().materials;
                                fullMat[1] = m_MirrorMaterial;
                                m_RightDoor.GetComponent<Renderer>().materials = fullMat;
                            }
                            else
                            {
                                m_RightDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                            }
                        }
                        else
                        {
                            m_RightDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                        }
                    }
                    else if (m_NumMirrors == 1)
                    {
                        if (_hasLeftMirror)
                        {
                            m_LeftDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                            if (Info.Width == 1050)
                            {
                                if (Info.Height == 1800 || Info.Height == 1950)
                                {
                                    Material[] fullMat = m_RightDoor.GetComponent<Renderer>().materials;
                                    fullMat[1] = defaultDoorMaterial;
                                    m_RightDoor.GetComponent<Renderer>().materials = fullMat;
                                }
                                else
                                {
                                    m_RightDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                                }
                            }
                            else
                            {
                                m_RightDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                            }

                        }
                        if (_hasRightMirror)
                        {
                            m_LeftDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                            if (Info.Width == 1050)
                            {
                                if (Info.Height == 1800 || Info.Height == 1950)
                                {
                                    Material[] fullMat = m_RightDoor.GetComponent<Renderer>().materials;
                                    fullMat[1] = m_MirrorMaterial;
                                    m_RightDoor.GetComponent<Renderer>().materials = fullMat;
                                }
                                else
                                {
                                    m_RightDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                                }
                            }
                            else
                            {
                                m_RightDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                            }
                        }
                    }
                }
                else
                {
                    if (_hasRightMirror || _hasLeftMirror)
                    {
                        HasLeftMirror = true;
                        HasRightMirror = true;
                        m_NumMirrors = 2;
                        m_LeftDoor.GetComponentsInChildren<Renderer>(true)[0].material = m_MirrorMaterial;
                        m_RightDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                    }
                }
                // Handles and frames depend on the mirror flags just set, so they are refreshed
                // after them.
                UpdateDoorHandles();
                UpdateAluminiumFrames();
            }
        }
        else // sliding door
        {
            if (Info.FinishFamily == "Bonneville" || Info.FinishFamily == "MacKenzie")
            {
                m_SlidingDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
            }
            else
            {
                if (m_NumMirrors > 0)
                    m_SlidingDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
            }
        }
    }

    /// <summary>
    /// Adds a mirror to one side of a wardrobe. It fails, with a warning and a message box, when
    /// that side already has one or when the product is not a wardrobe. On success it sets the
    /// material, frame and flag, raises the count by one, reprices and refreshes handles.
    /// </summary>
    public bool AddMirror(bool leftSide)
    {
        if (Info.Family == ProductInfo.ProductFamily.Wardrobe)
        {
            bool done = false;
            if (leftSide)
            {
                if (HasLeftMirror)
                {
                    Debug.LogWarning("Can't add left side mirror as there already exists one");
                    Singleton<DlgManager>.Instance.ShowMessage("Mirror Positioning", "Can't add left side mirror as there already exists one");
                    return false;
                }
                else
                {
                    m_LeftDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                    AddLeftFrame();
                    HasLeftMirror = true;
                    done = true;
                }
            }
            else
            {
                if (HasRightMirror)
                {
                    Debug.LogWarning("Can't add right side mirror as there already exists one");
                    Singleton<DlgManager>.Instance.ShowMessage("Mirror Positioning", "Can't add right side mirror as there already exists one");
                    return false;
                }
                else
                {
                    if (Info.Width == 1050)
                    {
                        if (Info.Height == 1800 || Info.Height == 1950)
                        {
                            Material[] fullMat = m_RightDoor.GetComponent<Renderer>().materials;
                            fullMat[1] = m_MirrorMaterial;
                            m_RightDoor.GetComponent<Renderer>().materials = fullMat;
                        }
                        else
                        {
                            m_RightDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                        }
                    }
                    else
                    {
                        m_RightDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                    }
                    AddRightFrame();
                    HasRightMirror = true;
                    done = true;
                }
            }

            if (done)
            {
                m_NumMirrors++;
                Singleton<UsPriceCalculator>.Instance.CalculatePrice();
                UpdateDoorHandles();
                return true;
            }
        }
        else
        {
            Debug.LogWarning("Can't add mirror to non-wardrobe section");
            Singleton<DlgManager>.Instance.ShowMessage("Mirror Positioning", "Can't add mirror to non-wardrobe section");
        }
        return false;
    }


    /// <summary>
    /// Adds mirrors to a wardrobe with none. Swinging units get both doors and both frames, and the
    /// count becomes 2. Sliding units get the sliding door, only the left flag and a count of 1.
    /// Any existing mirror makes the call fail with a message.
    /// </summary>
    public bool AddMirror()
    {
        if (Info.Family == ProductInfo.ProductFamily.Wardrobe)
        {
            bool done = false;
            if (m_NumMirrors == 0)
            {
                if (Info.DoorStyle == ProductInfo.DoorType.Swinging)
                {
                    HasLeftMirror = true;
                    HasRightMirror = true;
                    m_LeftDoor.GetComponentsInChildren<Renderer>(true)[0].material = m_MirrorMaterial;
                    m_RightDoor.GetComponentsInChildren<Renderer>(true)[0].material = m_MirrorMaterial;
                    AddLeftFrame();
                    AddRightFrame();
                }
                else
                {
                    HasLeftMirror = true;
                    m_SlidingDoor.GetComponent<Renderer>().material = m_MirrorMaterial;
                }
                done = true;
            }
            else
            {
                Debug.LogWarning("Can't add more mirrors");
                Singleton<DlgManager>.Instance.ShowMessage("Mirror Positioning", "Can't add more mirrors on this section");
                return false;
            }

            if (done)
            {
                m_NumMirrors = Info.DoorStyle == ProductInfo.DoorType.Swinging ? 2 : 1;
                Singleton<UsPriceCalculator>.Instance.CalculatePrice();
                UpdateDoorHandles();
                return true;
            }
        }
        else
        {
            Debug.LogWarning("Can't add mirror to non-wardrobe section");
            Singleton<DlgManager>.Instance.ShowMessage("Mirror Positioning", "Can't add mirror to non-wardrobe section");
        }
        return false;
    }

    /// <summary>
    /// Takes mirrors off. A two-door unit with two mirrors loses the left one. With one mirror,
    /// whichever side has it is cleared. A single door, or a sliding door, loses everything. The
    /// count drops by one for two-door units and is reset to zero, with both flags cleared,
    /// otherwise. The price is recalculated when something changed. The door pose is always
    /// reapplied, and stays open only if the unit was open and the current door type is swinging.
    /// </summary>
    public void RemoveMirror()
    {
        bool done = false;
        if (Info.DoorStyle == ProductInfo.DoorType.Swinging)
        {
            if (Info.TwoDoor)
            {
                if (m_NumMirrors == 2)
                {
                    HasLeftMirror = false;

                    m_LeftDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                    RemoveLeftFrame();
                    done = true;
                }
                else if (m_NumMirrors == 1)
                {
                    if (_hasLeftMirror)
                    {
                        HasLeftMirror = false;
                        m_LeftDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                        RemoveLeftFrame();
                    }
                    else
                    {
                        HasRightMirror = false;
                        if (Info.Width == 1050)
                        {
                            if (Info.Height == 1800 || Info.Height == 1950)
                            {
                                Material[] fullMat = m_RightDoor.GetComponent<Renderer>().materials;
                                fullMat[1] = defaultDoorMaterial;
                                m_RightDoor.GetComponent<Renderer>().materials = fullMat;
                            }
                            else
                            {
                                m_RightDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                            }
                        }
                        else
                        {
                            m_RightDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                        }
                        RemoveRightFrame();
                    }
                    done = true;
                }
            }
            else
            {
                if (m_NumMirrors > 0)
                {
                    HasLeftMirror = false;
                    HasRightMirror = false;
                    m_LeftDoor.GetComponentsInChildren<Renderer>(true)[0].material = defaultDoorMaterial;
                    m_RightDoor.GetComponentsInChildren<Renderer>(true)[0].material = defaultDoorMaterial;
                    RemoveLeftFrame();
                    RemoveRightFrame();
                    done = true;
                }
            }
        }
        else
        {
            if (m_NumMirrors > 0)
            {
                HasLeftMirror = false;
                m_SlidingDoor.GetComponent<Renderer>().material = defaultDoorMaterial;
                done = true;
            }
        }

        if (done)
        {
            if (Info.TwoDoor)
            {
                m_NumMirrors--;
            }
            else
            {
                m_NumMirrors = 0;
                HasLeftMirror = false;
                HasRightMirror = false;
            }
            Singleton<UsPriceCalculator>.Instance.CalculatePrice();
        }

        ShowInteriors(ShowingInteriors && Singleton<ConfigManager>.Instance.CurrentDoorType == ProductInfo.DoorType.Swinging);
        UpdateDoorHandles();
    }

    /// <summary>
    /// Stores the local positions of the direct children tagged AdtnlShelf in Info, as [x, y, z]
    /// arrays in child order. Deeper descendants are not included.
    /// </summary>
    public void UpdateNumAdtnlShelves()
    {
        List<float[]> adtnlShelvesPositions = new List<float[]>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).tag == "AdtnlShelf")
            {
                adtnlShelvesPositions.Add( ConvertVector3ToFloatArray(transform.GetChild(i).localPosition) );
            }
        }
        Info.AdtnlShelvesPositions = adtnlShelvesPositions.ToArray();
    }

    private float[] ConvertVector3ToFloatArray(Vector3 input)
    {
        float[] floatArray = new float[] { input.x, input.y, input.z };
        return floatArray;
    }

    /// <summary>
    /// Builds one HTML table row for this product, with columns for product, height, loft height,
    /// width, depth, finish, shelf count and mirror count. Sizes go through the config manager's
    /// feet conversion.
    /// </summary>
    public override string ToString()
    {
        string numAdtnlShelvesStr = string.Empty;
        int totalNumShelves = 0;
        
		// For sliding units, the shelf count is the sum over every wardrobe on the same wall,
		// because the sliding run is reported as one item.
		if (Info.DoorStyle == ProductInfo.DoorType.Sliding)
		{
			ProductBehaviour[] products = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, Info.Placement);
			foreach (ProductBehaviour product in products)
			{
                AdtnlShelvesInfo shelves = product.GetComponent<AdtnlShelvesInfo>();
				if (shelves != null)
				{
					if (shelves.NumShelves > 0)
					{
						totalNumShelves += shelves.NumShelves;
					}
				}
			}
		}
		else
		{
            AdtnlShelvesInfo shelves = GetComponent<AdtnlShelvesInfo>();
			if (shelves != null)
			{
				if (shelves.NumShelves > 0)
				{
					totalNumShelves += shelves.NumShelves;
				}
			}
		}
        numAdtnlShelvesStr = totalNumShelves.ToString();

        string productStr = string.Empty;
        productStr += Info.Family;
        if (LoftObj != null)
        {
            productStr = productStr + " + " + ProductInfo.ProductFamily.Loft.ToString();
        }

        string heightStr = string.Empty;
        if (Info.Family == ProductInfo.ProductFamily.HangingLoft)
        {
            heightStr = "N/A";
        }
        else
        {
			heightStr = Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet(Info.Height).ToString() + " ft";
        }

        string loftHeight = string.Empty;
        if (LoftObj != null)
        {
			float cabHeight = Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet(Singleton<RoomResize>.Instance.NewHeight - Singleton<ConfigManager>.Instance.BottomSectionHeight);
            // The loft height is rounded to one decimal, so 3.46 ft becomes round(34.6) / 10 = 3.5
            // ft.
            loftHeight = (Mathf.Round(cabHeight * 10)/10).ToString() + " ft";
        }
        else if (Info.Family == ProductInfo.ProductFamily.HangingLoft)
        {
			float heightFt = Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet(Singleton<RoomResize>.Instance.NewHeight - Singleton<ConfigManager>.Instance.BottomSectionHeight);
            loftHeight = (Mathf.Round(heightFt*10)/10).ToString() + " ft";
        }
        
        string widthStr = string.Empty;
        if (Info.DoorStyle == ProductInfo.DoorType.Sliding)
        {
            SlidingDoorInfo slidingDoorInfo = GetComponent<SlidingDoorInfo>();
            // A sliding run reports its width as this unit's width times the number of units in
            // the run, itself included. Three 900 mm units give 2700 mm before the feet
            // conversion.
            int numSiblings = slidingDoorInfo.SiblingProducts.Length + 1;
            widthStr += Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet(Info.Width*numSiblings).ToString();
        }
        else
        {
            widthStr += Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet(Info.Width).ToString();
        }
        string noOfMirrors = "0";
        // One of the finish families always reports two mirrors. A single-door unit reports one if
        // it has any mirror at all, because UpdateMirrors may have set its count to 2.
        if (Info.FinishFamily == "Bonneville")
        {
            noOfMirrors = "2";
        }
        else if (!Info.TwoDoor && m_NumMirrors > 0)
        {
            noOfMirrors = "1";
        }
        else
        {
            noOfMirrors = m_NumMirrors.ToString();
        }
        return string.Format( "<tr style=\"text-align:center\"><td>{0}</td> <td>{1}</td> <td>{2}</td> <td>{3} ft</td> <td>{4} ft</td> <td>{5}-{6} {7}</td><td>{8}</td> <td>{9}</td> </tr>", 
                             productStr, heightStr, loftHeight, 
							widthStr, Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet(Info.Depth), Info.FinishFamily, Info.FinishOnly, m_ModifiableMaterialList2.Length > 0 ? " (+ " + Info.FinishFamily2 + " " + Info.FinishOnly2 +")" : string.Empty,
                             numAdtnlShelvesStr, noOfMirrors );
    }
    
    /// <summary>
    /// Hides the door objects so the interior can be seen in a screen capture, and shows them again
    /// afterwards. The objects hidden are the sliding door or the active swinging pivots. Showing
    /// them again also closes the doors, so they come back closed and not mid-animation.
    /// </summary>
    public virtual void ShowInteriorsForScreenGrab(bool show)
    {
        List<GameObject> doors = new List<GameObject>();
        if (Info.DoorStyle == ProductInfo.DoorType.Sliding)
        {
            doors.Add(m_SlidingDoor);
        }
        else
        {
            if (Info.TwoDoor)
            {
                doors.Add(m_LeftDoorParent);
                doors.Add(m_RightDoorParent);
            }
            else
            {
                if (Info.HandleOnLeft)
                {
                    doors.Add(m_RightDoorParent);
                }
                else
                {
                    doors.Add(m_LeftDoorParent);
                }
            }
        }
            
        foreach (GameObject door in doors)
        {
            if (door != null)
            {
                door.SetActive(!show);
            }
        }
        if (show == false)
        {
            ShowInteriors(false);
        }
    }

	/// <summary>
	/// Empty hook that subclasses can override when the product is selected or deselected.
	/// </summary>
	public virtual void OnSelect(bool selected)
	{
	}
}
