/*
 * Drives one wardrobe module in the scene: it holds the module's data, owns an instantiated model
 * whose DoorBehaviour opens the door and supplies the recolourable materials, and keeps a tap
 * button on a UI canvas lined up with the module's box collider. Awake creates the button and
 * routes its tap and long-press events to OnSingleTap and OnLongPress. Start registers the module
 * with ConfigurationManager, and OnDestroy deregisters it and destroys the button. A drag pulls
 * the module 0.7 forward in z while ModuleArranger lays out the others, and OnMovedDone tweens it
 * back to its original depth. Start reads both Info and m_MainModule, so ModuleManager sets Info
 * and ModelObj right after instantiation, before Start runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ModuleBehaviour : MonoBehaviour {
    
	[SerializeField]
	protected DoorBehaviour m_MainModule;
    [SerializeField]
    protected GameObject m_Overlay;
    [SerializeField]
    protected GameObject m_ModuleBtnPrefab;
    [SerializeField]
    protected GameObject m_ModuleBtn;
    [SerializeField]
    protected GameObject m_CanvasParent;
	[SerializeField]
	protected ModuleInfo.SideType m_Side;
	[SerializeField]
	protected ModuleInfo _moduleInfo;
	/// <summary>
	/// Taken from the model's DoorBehaviour when ModelObj is assigned, so Finish can only recolour
	/// after a model has been set.
	/// </summary>
	protected List<Material> m_ModifiableMaterialList;
	protected bool _doorOpen;
	protected bool _selected;
	protected bool _doubleDoor;
	protected bool _hasLoft;
	protected bool _accessoriesShown;
    /// <summary>
    /// Local z captured in Start; OnDrag moves the module 0.7 in front of it and OnMovedDone tweens
    /// it back.
    /// </summary>
    protected float _origZoffset;
    protected int _interiorType;
    protected bool _interactionDisabled;
    protected GameObject _modelObj;

    /// <summary>
    /// ModuleManager copies this out and back when it rebuilds every module on a height change, and
    /// SetModuleInterior writes it for the selected module.
    /// </summary>
    public int InteriorIndex;

    #region "Properties"
    public ModuleInfo.SideType Side
	{
		get{
			return m_Side;
		}
		set{
			m_Side = value;
		}
	}

    public bool ReplacementModule { get; set; }

    /// <summary>
    /// One flag switches off dragging and both button gestures at once, so a disabled module can be
    /// neither moved, tapped nor long-pressed.
    /// </summary>
    public bool InteractionDisabled
    {
        set
        {
            _interactionDisabled = value;        
            GetComponent<Drag3D>().EnableDrag(!_interactionDisabled);
            m_ModuleBtn.GetComponent<LongPressEventTrigger>().ClickDisabled = _interactionDisabled;
            m_ModuleBtn.GetComponent<LongPressEventTrigger>().LongPressDisabled = _interactionDisabled;
        }
        get
        {
            return _interactionDisabled;
        }
    }

    /// <summary>
    /// Leaves taps working but turns off dragging and long press, so the door can still be toggled
    /// while the module can't be selected or moved; the flag itself reads as enabled.
    /// </summary>
    public void UpdateInteractionModuleMode()
    {
        _interactionDisabled = false;
        GetComponent<Drag3D>().EnableDrag(false);
        m_ModuleBtn.GetComponent<LongPressEventTrigger>().ClickDisabled = false;
        m_ModuleBtn.GetComponent<LongPressEventTrigger>().LongPressDisabled = true;
    }

    public int InteriorType
    {
        get { return _interiorType; }
    }

    public bool DoubleDoor
	{
		get{
			return _doubleDoor;
		}

		set{
			_doubleDoor = value;
		}
	}

	public bool Selected
	{
		get{
			return _selected;
		}

		// A selected module is locked in place; deselecting it makes it draggable again.
		set{
			_selected = value;
            if (_selected)
            {
                GetComponent<Drag3D>().EnableDrag(false);
            }
                
            else
                GetComponent<Drag3D>().EnableDrag(true);
		}
	}
	public ModuleInfo Info
	{
		get {
            return _moduleInfo; 
        }
		set {
            _moduleInfo = value;

            // The door settings reach the DoorBehaviour a frame later, in WaitForAFrame, so that
            // is the DoorBehaviour current at the end of this frame.
            StartCoroutine(WaitForAFrame());
        }
	}
    IEnumerator WaitForAFrame()
    {
        // to allow time for the awake of the modelComp and to set the variables correctly
        yield return new WaitForEndOfFrame();
        m_MainModule.DoorType = _moduleInfo.Door;
        m_MainModule.DoubleDoor = _moduleInfo.DoubleDoor;
    }


    public bool Slide
	{
		get {
			return Info.Door == ModuleInfo.DoorType.Slide;
		}
		set {
            // Info is a reference to the ModuleInfo object that ModuleManager keeps in its
            // catalogue, so this write changes the door type stored there for that id too.
            Info.Door = value ? ModuleInfo.DoorType.Slide : ModuleInfo.DoorType.Swivel;

			m_MainModule.DoorType = _moduleInfo.Door;
			m_MainModule.Slide = _moduleInfo.Door == ModuleInfo.DoorType.Slide;
		}
	}


	public GameObject LoftInteriorsAccessories
	{
		set {

		}
	}

	public Color32 Finish
	{
		set {
			// Sets the colour on every material from the model, e.g. all panels of the door take
			// the current finish from FinishesManager.
			foreach(var material in m_ModifiableMaterialList)
			{
				material.color = value;
			}
		}
	}

	public bool IsAccesoryShown
	{
		get { return _accessoriesShown; }
	}

    public GameObject ModelObj
    {
        get
        {
            return _modelObj;
        }
        set
        {
            // Works on a copy of the given object: parented to this module keeping its world pose,
            // then zeroed locally so it sits exactly at the module's origin.
            _modelObj = Instantiate(value);
            _modelObj.SetActive(true);
            _modelObj.transform.SetParent(transform, true);
            _modelObj.transform.localPosition = Vector3.zero;
            _modelObj.transform.localRotation = Quaternion.identity;
            // The first DoorBehaviour under the new model replaces any one set in the inspector,
            // and its material list replaces the old one.
            m_MainModule = _modelObj.GetComponentInChildren<DoorBehaviour>();
            m_ModifiableMaterialList = m_MainModule.ModifiableMaterialsList;
        }
    }

    public Transform Overlay
    {
        get { return m_Overlay.transform; }
        protected set
        {

        }
    }
    #endregion

    #region "MonoBehavior"

    void Awake()
    {
        AddModuleBtn();
    }

    protected virtual void Start()
    {
        m_Overlay.SetActive(false);
        // Registration happens here rather than in Awake, after the creator has assigned Info,
        // side and model.
        ConfigurationManager.Instance.RegisterModule(this);
        _origZoffset = transform.localPosition.z;
        _interiorType = 0;
        // The module's catalogue width becomes the door's default width.
        m_MainModule.m_defaultDoorWidth = Info.Width; 

        GuiInteractionManager.Instance.SetCurrentModuleIcon(Info.Icon);
    }

    void Update()
    {
        // Run every frame so the button keeps following the module while it is dragged or tweened.
        UpdateModuleBtnPosition();
    }

    protected virtual void OnDestroy()
    {
        // Checked before deregistering, because ConfigurationManager.Instance can come back null
        // here.
        if (ConfigurationManager.Instance != null)
            ConfigurationManager.Instance.DeRegisterModule(this);

        Destroy(m_ModuleBtn);
    }

    /// <summary>
    /// A tap on a selected module toggles its door. With nothing selected a tap also toggles the
    /// door. With another module selected the tap only clears that selection. E.g. a tap on A while
    /// B is selected leaves A's door alone and deselects B.
    /// </summary>
    protected virtual void OnSingleTap()
    {
        if(Selected)
        {
            ToggleDoor();
            return;
        }

        if (SelectionManager.Instance.CurSelectedModule == null)
        {
            ToggleDoor();
        }

        SelectionManager.Instance.CurSelectedModule = null;
    }

    protected virtual void OnLongPress()
    {
        Debug.Log("Long Press Detected");
        GuiInteractionManager.Instance.ShowOptionsPanel(true);
        SelectionManager.Instance.CurSelectedModule = this;
        GetComponent<Drag3D>().EnableDrag(false);
        ModuleArranger.Instance.Arrange();
        GuiInteractionManager.Instance.SetOptionsHeight(Info.HeightInFt);
        GuiInteractionManager.Instance.SetOptionsWidth(Info.Width);
        GuiInteractionManager.Instance.SetCurrentFinishColor(FinishesManager.Instance.CurrentFinish);
        GuiInteractionManager.Instance.SetCurrentModuleIcon(Info.Icon);
    }

    public void OnDrag()
    {
        // Selected modules stay put, so drags are ignored.
        if (Selected)
            return;

        // Stops any return tween from OnMovedDone so it does not fight the drag; e.g. with an
        // original z of 0 the module sits at -0.7 while dragged.
        iTween.Stop(gameObject);
        Vector3 pos = transform.localPosition;
        pos.z = _origZoffset - 0.7f;
        transform.localPosition = pos;
        ModuleArranger.Instance.Arrange(this);
    }

    public void DragDone()
    {
        if(Selected)
            return;
        
        // Unlike OnDrag, no module is passed, so the arranger lays out without one being dragged.
        ModuleArranger.Instance.Arrange();
    }

    /// <summary>
    /// Does nothing when the module is already at localPos. Otherwise it hands the move to a Drag3D
    /// found on this object or its children so it can animate, and snaps the position if there is
    /// none.
    /// </summary>
    public  void Move(Vector3 localPos, bool animated = true)
    {
        if (localPos != transform.localPosition)
        {
            Drag3D d = GetComponentInChildren<Drag3D>();

            if (d != null)
            {
                d.Move(localPos, animated);
            }
            else
            {
                transform.localPosition = localPos;
            }
        }
    }

    #endregion

    public void ToggleDoor()
    {
        // The module tracks the open state itself and passes it to the DoorBehaviour.
        if (_doorOpen)
            CloseDoor();
        else
            OpenDoor();
        // Only an opening is reported to the ModuleParent three levels up, the same ancestor
        // ModuleManager adds modules to.
        if (_doorOpen)
            transform.parent.parent.parent.GetComponent<ModuleParent>().ModuleOpenedDoor(this);
    }

    public void OpenDoor()
    {
        _doorOpen = true;
        // Passes half the module width, e.g. 2 for a width of 4.
        m_MainModule.OpenDoor(_doorOpen, Info.Width * 0.5f);
    }

    public void CloseDoor()
    {
        _doorOpen = false;
        m_MainModule.OpenDoor(_doorOpen, Info.Width * 0.5f);
    }

    public void ToggleAccessory()
    {
        if (_accessoriesShown)
        {
        }

    }

    /// <summary>
    /// The loft flag is stored, the collider is refitted, and the button is resized at the end of
    /// the frame.
    /// </summary>
    public void EnableLoft(bool enable)
    {
        _hasLoft = enable;
        UpdateCollider();
        StartCoroutine(UpdateModuleBtn());
    }

    [ContextMenu("Update Collider")]
    public void UpdateCollider()
    {
        // The as-cast yields null unless the module's collider is a BoxCollider.
        BoxCollider collider = GetComponent<Collider>() as BoxCollider;

        // The box is zeroed before NorvanorUtil.StretchBoxCollider sets its new bounds.
        collider.center = Vector3.zero;
        collider.size = Vector3.zero;

        NorvanorUtil.StretchBoxCollider(collider);
    }

    public void EnableOverlay( bool enable)
    {
        UpdateOverlayTransform();
    }

    void UpdateOverlayTransform()
    {
        // The overlay copies the collider's centre and size, with z moved to the front face, e.g.
        // a depth of 0.6 puts it at z -0.3.
        Vector3 pos = GetComponent<BoxCollider>().center;
        Vector3 scale = GetComponent<BoxCollider>().size;
        pos.z = -scale.z / 2;
        m_Overlay.transform.localPosition = pos;
        m_Overlay.transform.localScale = scale;
    }

    public void OnMovedDone()
    {
        // The module only tweens back, over one second in local space, if a drag left it off its
        // original depth; the button is then resized either way.
        if (transform.localPosition.z != _origZoffset)
        {
            Vector3 pos = gameObject.transform.localPosition;
            pos.z = _origZoffset;
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", pos,
                "time", 1,
                "islocal", true
                ));
        }

        StartCoroutine(UpdateModuleBtn());
    }

    // We want to add a module Btn prefab to the canvas as a child 

    public void AddModuleBtn()
    {
        // The button lives on the canvas, not under the module. Sibling index 2 sets where it
        // draws among the canvas's children, and Update keeps it positioned over the module.
        m_ModuleBtn = Instantiate(m_ModuleBtnPrefab);
        m_ModuleBtn.SetActive(true);
        m_ModuleBtn.transform.SetParent(m_CanvasParent.transform, true);
        m_ModuleBtn.transform.SetSiblingIndex(2);

        m_ModuleBtn.GetComponent<LongPressEventTrigger>().onClick.AddListener(() => OnSingleTap());
        m_ModuleBtn.GetComponent<LongPressEventTrigger>().onLongPress.AddListener(() => OnLongPress());
        // Drags that start on the button are passed to this module's Drag3D.
        m_ModuleBtn.GetComponent<Drag3D_UI>().Dragger = GetComponent<Drag3D>();
        StartCoroutine(UpdateModuleBtn());
    }

    // this will be done with every move and scale operation that is done on the module,
    // so that the btn is adjusted accordingly
    public IEnumerator UpdateModuleBtn()
    {
        // Waits for the end of the frame so the collider and transforms reflect the latest move or
        // scale before the button is measured.
        yield return new WaitForEndOfFrame();
        Vector3 v = m_ModuleBtn.transform.position;
        // Turns the button's world position into its parent's local space and writes it back, so
        // the button keeps its place on screen.
        v = m_ModuleBtn.transform.parent.InverseTransformPoint(v);
        m_ModuleBtn.transform.localPosition = v;
        Vector3 sca = new Vector3();
        // Button width follows the catalogue width and height follows the collider, e.g. width 2
        // and collider height 7 give a size delta of (2, 7).
        sca.x = Info.Width;
        sca.y = GetComponent<BoxCollider>().size.y;
        m_ModuleBtn.GetComponent<Image>().rectTransform.sizeDelta = sca;
    }

    public void UpdateModuleBtnPosition()
    {
        // The point is at the collider's centre in x, at the module's base in y and on its front
        // face in z, e.g. centre (0, 1, 0) and depth 0.6 give (0, 0, -0.3) in module space.
        Vector3 offset = GetComponent<BoxCollider>().center;
        offset.z = -GetComponent<BoxCollider>().size.z / 2;
        offset.y = 0;
        m_ModuleBtn.transform.position = transform.TransformPoint(offset);

        // Right-side modules turn the button 90 degrees about y; for other sides the rotation is
        // not changed here.
        if( m_Side == ModuleInfo.SideType.Right)
        {
            m_ModuleBtn.transform.localEulerAngles = new Vector3(0, 90, 0);
        }
    }
}
