/*
 * Routes UI button taps and keyboard shortcuts to other singleton managers, and opens and closes
 * inspector-assigned panels by setting their active flags or their Animator "set" state. Two flags
 * live here: _viewIn3D, which ViewIn3D flips between orbit camera and edit mode, and
 * m_CamOnSideView, which ChangeToSideView flips to choose the camera pose and the module side.
 * Many panel changes first call HideEverything, which restores interaction, turns accessories and
 * open doors off and closes the cabinet options panel. Start must run before ClearInteriorOptions
 * because Start creates _optionsList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Fields marked SerializeField are assigned in the Unity inspector; the panel, button and
/// switch-view fields used by later methods are declared further down the class.
/// </summary>
public class GuiInteractionManager : Singleton<GuiInteractionManager>
{
    [SerializeField]
    protected GameObject m_AddTopUiParent;
    [SerializeField]
    protected GameObject m_AddBottomUiParent;
    [SerializeField]
    protected GameObject m_FinishesUiParent;
    [SerializeField]
    protected GameObject m_FloorFinishesUiParent;
    [SerializeField]
    protected GameObject m_WallFinishesUiParent;
    [SerializeField]
    protected GameObject m_InteriorUiParent;
    [SerializeField]
    protected GameObject m_DoorsUiParent;
    [SerializeField]
    protected GameObject m_GlobalGrid;
    [SerializeField]
    protected GameObject m_BottomLeftGrid;
    [SerializeField]
    protected Image m_BtnLoftImage;
    [SerializeField]
    protected Text m_PriceText;
    [SerializeField]
    protected Text m_PriceTextModuleMode;
    [SerializeField]
    protected GameObject m_InteriorOptionsGrid;
    [SerializeField]
    protected GameObject m_InteriorOptionsItem;
    [SerializeField]
    protected GameObject m_GlobalUiParent;
    [SerializeField]
    protected GameObject m_InfoPanel;
    [SerializeField]
    protected GameObject m_HelpPanel;
    [SerializeField]
    protected GameObject m_View3DGO;
    [SerializeField]
    protected Sprite m_View3D;
    [SerializeField]
    protected Sprite m_Edit;
    [SerializeField]
    protected Button slideBtn;
    [SerializeField]
    protected GameObject m_MainCamera;
    [SerializeField]
    protected GameObject m_View3DButton;
    [SerializeField]
    protected Text m_ViewText;

    /// <summary>
    /// Created in Start; ClearInteriorOptions destroys each GameObject in it and then empties it.
    /// </summary>
    protected List<GameObject> _optionsList;
    /// <summary>
    /// True while the orbit camera is active; only Start and ViewIn3D write it, and Update ignores
    /// the C key while it is true.
    /// </summary>
    protected bool              _viewIn3D;
	protected bool	m_CamOnSideView;

    public bool IsViewIn3D
    {
        get
        {
            return _viewIn3D;
        }
    }

	public bool CamOnSideView
	{
		get
		{
			return m_CamOnSideView;
		}
		// Setting the property only stores the flag; unlike ChangeToSideView it does not move the
		// camera, refresh the switches or change ModuleManager.CurrentSide.
		set
		{
			m_CamOnSideView = value;
		}
	}

	public void ChangeToSideView()
	{
		// Flipping false to true selects SideType.Right and the CameraLeft pose; flipping back
		// selects SideType.Front and CameraDefault.
		m_CamOnSideView = !m_CamOnSideView;

		Singleton<ModuleManager>.Instance.CurrentSide = m_CamOnSideView ? ModuleInfo.SideType.Right : ModuleInfo.SideType.Front;

		// UpdateSwitches reads the flag, so it must run after the flip.
		UpdateSwitches();

		// Stops any running tween on the camera so a quick second toggle does not compete with the
		// first.
		iTween.Stop(m_MainCamera);
		// iTween "speed" is a rate rather than a duration, so a longer move between poses takes
		// longer.
		iTween.MoveTo(m_MainCamera, iTween.Hash("position", m_CamOnSideView ? Singleton<ResizeRoom>.Instance.CameraLeft.position : Singleton<ResizeRoom>.Instance.CameraDefault.position, "speed", 2.0f, "easetype", iTween.EaseType.easeOutQuad));
		// Rotation is passed as Euler angles taken from the target transform's rotation.
		iTween.RotateTo(m_MainCamera, iTween.Hash("rotation", m_CamOnSideView ? Singleton<ResizeRoom>.Instance.CameraLeft.rotation.eulerAngles : Singleton<ResizeRoom>.Instance.CameraDefault.rotation.eulerAngles, "speed", 65.0f, "easetype", iTween.EaseType.easeOutQuad));
	}


    /// <summary>
    /// Runs before any Update call, so the list exists before a tap can reach ClearInteriorOptions.
    /// </summary>
    void Start()
    {
        _optionsList = new List<GameObject>();
        _viewIn3D = false;
    }

    /// <summary>
    /// L, A, M and B form one else-if chain, so only the first of them pressed in a frame acts; C
    /// and Escape are checked on their own.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.L))
        {
            ToggleLoft ();
        }
        else if (Input.GetKeyDown(KeyCode.A))
        {
            ToggleAccessories ();
        }
        else if (Input.GetKeyDown(KeyCode.M))
        {
            ToggleMeasurements ();
        }
        else if (Input.GetKeyDown(KeyCode.B))
        {
            BuyTapped();
        }

		// Side view is switched only in edit mode.
		if (Input.GetKeyDown(KeyCode.C) && !_viewIn3D)
		{
			ChangeToSideView();
		}

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ClosePanelBtnTapped();
        }
    }

    /// <summary>
    /// Clears the selection and waits half a second of scaled time before taking the screenshot, so
    /// the capture comes after the deselection; with Time.timeScale at 0 the wait does not end.
    /// </summary>
    IEnumerator Share_Routine()
    {
        Singleton<SelectionManager>.Instance.CurSelectedModule = null;
        yield return new WaitForSeconds(.5f);
        // MailSnap is passed as the callback that receives the captured Texture2D.
        Singleton<ScreenShotManager>.Instance.TakeSnap( MailSnap );
    }

    public void Share()
    {
        StartCoroutine(Share_Routine());
    }

    public void MailSnap( Texture2D tex )
    {
    }
		
    /// <summary>
    /// If layer 0 is currently in the state named "set", the "set" bool is cleared; otherwise it is
    /// set. A GameObject without an Animator is ignored.
    /// </summary>
    public void PlayUiAnim (GameObject uiElem)
    {
        Animator anim = uiElem.GetComponent<Animator> ();
        if (anim != null)
        {
            Debug.Log (string.Format ("{0} current anim state is {1} ", anim.name, anim.GetCurrentAnimatorStateInfo (0).ToString ()));

            if (anim.GetCurrentAnimatorStateInfo (0).IsName ("set"))
            {
                anim.SetBool ("set", false);
            }
            else
            {
                anim.SetBool ("set", true);
            }
        }
    }

    public void ToggleLoft()
    {
        // Flips the loft, redraws the dimensions with their current visibility so they match the
        // new layout, then recomputes the price from the updated configuration.
        Singleton<ConfigurationManager>.Instance.HasLoft = !Singleton<ConfigurationManager>.Instance.HasLoft;
        Singleton<MeasurementManager>.Instance.ShowDims(Singleton<MeasurementManager>.Instance.ShowingDims);
        Singleton<PriceCalculator>.Instance.UpdatePrice();

        // The loft button image is made opaque when a loft is present and fully transparent when
        // it is not.
        Color color = m_BtnLoftImage.color;
        if (Singleton<ConfigurationManager>.Instance.HasLoft)
            color.a = 255;
        else
            color.a = 0;

        m_BtnLoftImage.color = color;
    }

    public void ToggleAccessories()
    {
        Singleton<ConfigurationManager>.Instance.AccessoriesEnabled = !Singleton<ConfigurationManager>.Instance.AccessoriesEnabled;
    }

    /// <summary>
    /// The current state is read before HideEverything. The inverse goes to both ShowDims and
    /// Resize, so the room size follows dimension visibility: when dims are shown (true),
    /// ShowDims(false) and Resize(false) are called.
    /// </summary>
    public void ToggleMeasurements()
    {
        Debug.Log("Toggling dims");

        bool        toggleValue = Singleton<MeasurementManager>.Instance.ShowingDims;

		HideEverything();
		Singleton<MeasurementManager>.Instance.ShowDims (!toggleValue);
        Singleton<ResizeRoom>.Instance.Resize(!toggleValue);
    }
    /// <summary>
    /// Hides the dimensions without calling ResizeRoom.Resize, unlike ToggleMeasurements.
    /// </summary>
    void HideMeasurements()
    {
        Singleton<MeasurementManager>.Instance.ShowDims(false);
    }

    public void BuyTapped()
    {
        Singleton<PoManager>.Instance.GeneratePO();
    }



    public void AddTopSectionTapped()
    {
        ToggleAddTopSectionPanel();
    }

    /// <summary>
    /// The top and bottom variants forward the id unchanged; placement is not chosen here.
    /// </summary>
    public void AddTopModelTapped(string id)
    {
        Singleton<ModuleManager>.Instance.CreateModule(id);
    }

    public void AddBottomModelTapped(string id)
    {
        Singleton<ModuleManager>.Instance.CreateModule(id);
    }

    public void AddBottomSectionTapped()
    {
        ToggleAddBottomSectionPanel();
    }

    /// <summary>
    /// Stores the chosen height on ModuleManager.CurHeight.
    /// </summary>
    public void HeightTapped(float height)
    {
        Singleton<ModuleManager>.Instance.CurHeight = height;
    }

    public void FinishesTapped()
    {
        ToggleFinishesPanel();
    }

    public void OnFloorFinishesTapped()
    {
        ToggleFloorFinishesPanel();
    }

    /// <summary>
    /// Only calls HideEverything. The wall, add-top, add-bottom, finishes and info toggles below do
    /// the same.
    /// </summary>
    void ToggleFloorFinishesPanel()
    {
        HideEverything();
    }

    void HideFloorFinishesPanel()
    {
    }

    void ShowFloorFinishesPanel()
    {
    }


    public void OnWallFinishesTapped()
    {
        ToggleWallFinishesPanel();
    }

    void ToggleWallFinishesPanel()
    {
        HideEverything();
    }

    void HideWallFinishesPanel()
    {
    }

    void ShowWallFinishesPanel()
    {
    }

    /// <summary>
    /// The swatch is updated from FinishesManager.CurrentFinish after the change, so it shows the
    /// finish that manager holds rather than the raw index.
    /// </summary>
    public void FinishTapped(int finishIndex)
    {
		Singleton<FinishesManager>.Instance.ChangeFinish(finishIndex);

		SetCurrentFinishColor(Singleton<FinishesManager>.Instance.CurrentFinish);
    }

    public void AccessoriesTapped()
    {
        bool accessoriesEnabled = Singleton<SelectionManager>.Instance.CurSelectedModule.IsAccesoryShown;
    }

    /// <summary>
    /// The old value has to be read first because HideEverything calls HideAllAccesories, which
    /// sets both flags to false. With accessories on, both end false; with accessories off, both
    /// end true, so the doors open together with the accessories.
    /// </summary>
    public void AccessoriesMainTapped()
    {
        bool accessoriesEnabled = Singleton<ConfigurationManager>.Instance.AccessoriesEnabled;

		HideEverything();
        Singleton<ConfigurationManager>.Instance.AccessoriesEnabled = !accessoriesEnabled;
        Singleton<ConfigurationManager>.Instance.DoorOpened = !accessoriesEnabled;

    }

    void HideAllAccesories()
    {
        Singleton<ConfigurationManager>.Instance.AccessoriesEnabled = false;
        Singleton<ConfigurationManager>.Instance.DoorOpened = false;
    }

    /// <summary>
    /// Sets the "set" bool and returns true when layer 0's current state differed from the
    /// requested one; returns false when there is no Animator.
    /// </summary>
    bool SetAnimation(GameObject go, bool active)
    {
        Animator animator = go.GetComponent<Animator>();
        if (animator != null)
        {
            // Example: in state "set" with active false, IsName gives true, true == false is
            // false, and the negation gives true, meaning a change.
            bool wasChanged = !(animator.GetCurrentAnimatorStateInfo(0).IsName("set") == active);
            animator.SetBool("set", active);
            return wasChanged;
        }
        return false;
    }

    /// <summary>
    /// Reads the layer 0 state name; InteriorsTapped and ToggleDoor use it to choose between
    /// showing and hiding.
    /// </summary>
    bool IsAnimationSet(GameObject go)
    {
        Animator animator = go.GetComponent<Animator>();
        return animator.GetCurrentAnimatorStateInfo(0).IsName("set");
    }

    void ShowAddTopModulePanel()
    {
    }

    void HideAddTopModulePanel()
    {
    }

    void ToggleAddTopSectionPanel()
    {
        HideEverything();
    }

    void ShowAddBottomModulePanel()
    {
    }

    bool HideAddBottomModulePanel()
    {
        return false;
    }

    void ToggleAddBottomSectionPanel()
    {
		HideEverything();
    }

    void ShowFinishesPanel()
    {
    }

    bool HideFinishesPanel()
    {
        return false;
    }

    void ToggleFinishesPanel()
    {
        HideEverything();
    }

    /// <summary>
    /// Turns off scene interaction while the info view is open; HideInfo hands the decision back to
    /// ConfigurationManager.UpdateInteraction.
    /// </summary>
    void ShowInfo()
    {
        Singleton<ConfigurationManager>.Instance.EnableInteraction( false );
    }

    bool HideInfo()
    {
        Singleton<ConfigurationManager>.Instance.UpdateInteraction();
        return true;
    }

    void ToggleInfo()
    {
		HideEverything ();
    }

	/// <summary>
	/// HideInfo and HideHelp both call UpdateInteraction, and HideAllAccesories clears
	/// AccessoriesEnabled and DoorOpened. Every caller, including ToggleMeasurements and ViewIn3D,
	/// therefore also closes accessories and doors.
	/// </summary>
	public void HideEverything()
	{
		HideAddTopModulePanel ();
		HideAddBottomModulePanel ();
		HideFinishesPanel ();
		HideFloorFinishesPanel ();
		HideWallFinishesPanel ();
		HideInfo ();
		HideAllAccesories ();
		HideHelp ();

		m_CabinetOptionsPanel.SetActive(false);
	}

    public void CreateOptionsList(ModuleBehaviour moduleBehaviour)
    {
    }

    /// <summary>
    /// Destroy is deferred by Unity to the end of the frame; clearing the list at once stops later
    /// calls from destroying the same objects again.
    /// </summary>
    public void ClearInteriorOptions()
    {
        foreach (GameObject go in _optionsList)
        {
            Destroy(go);
        }

        _optionsList.Clear();
    } 

    /// <summary>
    /// The interior panel's animator state decides the direction: hiding also closes the selected
    /// module's door and showing opens it. A module must be selected.
    /// </summary>
    public void InteriorsTapped()
    {
        if( IsAnimationSet ( m_InteriorUiParent ))
        {
            HideInterior();
			Singleton<SelectionManager>.Instance.CurSelectedModule.CloseDoor();
        }
        else
        {
            ShowInterior();
            Singleton<SelectionManager>.Instance.CurSelectedModule.OpenDoor();
        }
    }

    void ShowInterior()
    {
        SetAnimation (m_InteriorUiParent, true);
    }

    bool HideInterior()
    {
        return SetAnimation(m_InteriorUiParent, false);
    }

    /// <summary>
    /// Same animator-driven toggle as InteriorsTapped, without touching any module.
    /// </summary>
    public void ToggleDoor()
    {
        if( IsAnimationSet ( m_DoorsUiParent ))
        {
            HideDoor();
        }
        else
        {
            ShowDoor();
        }
    }

    void ShowDoor()
    {
        SetAnimation (m_DoorsUiParent, true);
    }

    bool HideDoor()
    {
        return SetAnimation(m_DoorsUiParent, false);
    }

    public void ToggleHelp()
    {
        HideEverything();
    }

    void ShowHelp()
    {
        Singleton<ConfigurationManager>.Instance.EnableInteraction(false);
    }

    bool HideHelp()
    {
        Singleton<ConfigurationManager>.Instance.UpdateInteraction();
        return true;
    }


    /// <summary>
    /// The button's name must be integer text, for example a button named "3" selects interior 3;
    /// any other name makes int.Parse throw FormatException.
    /// </summary>
    public void InteriorSelected(Button btn)
    {
        Singleton<ModuleManager>.Instance.SetModuleInterior (int.Parse(btn.name));
    }

    public void SlidingOptionSetActive(bool active)
    {

    }

    /// <summary>
    /// With nothing selected, a background tap closes everything. Otherwise it only deselects, and
    /// it closes the options, finishes and cabinet options panels only when the options panel is
    /// open.
    /// </summary>
    public void BgTapped()
    {
        if (Singleton<SelectionManager>.Instance.CurSelectedModule == null)
        {
            HideEverything();
        }
        else
        {
            Singleton<SelectionManager>.Instance.CurSelectedModule = null;

            if (m_OptionsPanel.activeSelf)
            {
                m_OptionsPanel.SetActive(false);
                m_FinishesPanel.SetActive(false);
                m_CabinetOptionsPanel.SetActive(false);
            }
        }
    }

    public void InfoTapped()
    {
        Debug.Log("Info tapped");

        ToggleInfo();
    }

    /// <summary>
    /// activeSelf is checked so SetActive is called only when the state actually changes.
    /// </summary>
    public void ShowViewButton( bool show )
    {
        if( show )
        {
            if(!m_View3DButton.activeSelf)
            {
                m_View3DButton.SetActive(true);
            }
        }
        else
        {
            if(m_View3DButton.activeSelf)
            {
                m_View3DButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Dimensions are turned off first through ToggleMeasurements, which also resizes the room.
    /// Entering 3D starts the orbit camera, disables interaction and closes doors; leaving reverses
    /// the camera and interaction. The label names the mode the button switches to next.
    /// </summary>
    public void ViewIn3D()
    {
		if( Singleton<MeasurementManager>.Instance.ShowingDims )
			ToggleMeasurements ();
		

        Debug.Log("View in 3D tapped");

        HideEverything ();
        _viewIn3D = !_viewIn3D;

        if (_viewIn3D)
        {
            Singleton<OrbitCamManager>.Instance.StartOrbitCam (null);

            Singleton<ConfigurationManager>.Instance.EnableInteraction (false);
            Singleton<ConfigurationManager>.Instance.CloseOtherDoors (null);

            m_ViewText.text = "Edit";
        }
        else
        {
            Singleton<OrbitCamManager>.Instance.StopOrbitCam ();
            Singleton<ConfigurationManager>.Instance.EnableInteraction (true);

            m_ViewText.text = "View";
        }

        // The edit toolbar is hidden in 3D and shown again in edit mode.
        ShowIcons(!_viewIn3D);
    }

    /// <summary>
    /// With no selection the price goes to the main label; with a module selected, the same string
    /// goes to the three module-mode labels instead.
    /// </summary>
    public void SetPrice(string formattedPrice )
    {
        if (Singleton<SelectionManager>.Instance.CurSelectedModule == null)
        {
            m_PriceText.text = formattedPrice;
        }
        else
        {
            m_PriceTextModuleMode.text = formattedPrice;

            m_PriceTextFinishPanel.text = formattedPrice;
            m_PriceTextModulePanel.text = formattedPrice;
        }
    }

    /// <summary>
    /// Destroys the selected module, clears the selection, then uses NorvanorUtil.WaitAndExecute to
    /// run a later check of the module count.
    /// </summary>
    public void DeleteModuleTapped()
    {
        Debug.Log( "Close Clicked" );

        ShowViewButton(false);

        Singleton<ModuleManager>.Instance.DestroyModule( Singleton<SelectionManager>.Instance.CurSelectedModule );
        Singleton<SelectionManager>.Instance.CurSelectedModule = null;

        Singleton<NorvanorUtil>.Instance.WaitAndExecute(1, delegate()
        {
            if( Singleton<ConfigurationManager>.Instance.GetModuleList(null, null).Length == 0 )
            {
                ShowViewButton(false);
            }
        }
        );



    }

    public void DeleteAllModules()
    {
        Debug.Log("Clear All Clicked");

        ShowViewButton(false);

        Singleton<ModuleManager>.Instance.DestroyAllModules();
    }

    public void EnableGlobalUI( bool enable )
    {
        m_GlobalUiParent.SetActive( enable );
    }


    //If any of the panel are active, close them
    public void ClosePanelBtnTapped()
    {
		if( m_AddModulePanel.activeSelf )
			m_AddModulePanel.SetActive (false);
		
		if( m_MenuPanel.activeSelf )
			m_MenuPanel.SetActive (false);
		
		if( m_CustomizationPanel.activeSelf )
			m_CustomizationPanel.SetActive (false);
    }
    
    /// <summary>
    /// Always opens the add panel, while the menu and customization buttons toggle theirs.
    /// </summary>
    public void OnAddModuleBtnTapped()
    {
        Debug.Log("Add module butotn tapped");
        m_AddModulePanel.SetActive (true);
    }

    public void OnMenuBtnTapped()
    {
        Debug.Log("Menu button tapped");
        m_MenuPanel.SetActive(!m_MenuPanel.activeSelf);
    }

    public void OnCustomizeBtnTapped()
    {
        Debug.Log("Customization button tapped");
        m_CustomizationPanel.SetActive(!m_CustomizationPanel.activeSelf);
    }

    public void OnAddTopModuleBtnTapped()
    {
        Debug.Log("Add top module button tapped");

        // These hard-coded ids must match ids that ModuleManager.CreateModule recognises; four of
        // them are also checked by OnCabinetOptionsBtnTapped.
        Singleton<ModuleManager>.Instance.CreateModule("KitchenTopShelf");
    }

    public void OnAddBottomModuleBtnTapped()
    {
        Debug.Log("Add bottom module button tapped");

        Singleton<ModuleManager>.Instance.CreateModule("Cabinet-3-2-2-V1");
    }

    public void OnAddStoveBtnTapped()
    {
        Debug.Log("Stove button tapped");

        Singleton<ModuleManager>.Instance.CreateModule("KitchenOven");
    }

    public void OnAddChimneyBtnTapped()
    {
        Debug.Log("Chimney button tapped");

        Singleton<ModuleManager>.Instance.CreateModule("Chimney");
    }

    public void OnAddSinkBtnTapped()
    {
        Debug.Log("Sink button tapped");

        Singleton<ModuleManager>.Instance.CreateModule("Sink");
    }

    public void OnAddFridgeBtnTapped()
    {
        Debug.Log("Fridge button tapped");

        Singleton<ModuleManager>.Instance.CreateModule("Fridge");
    }

    /// <summary>
    /// After closing the options panel, BgTapped either deselects the module or, with no selection,
    /// hides everything.
    /// </summary>
    public void OnOptionsCloseTapped()
    {
        Debug.Log("Options panel closed");

        if (m_OptionsPanel.activeSelf)
        {
            m_OptionsPanel.SetActive(false);
        }

        BgTapped();
    }

    /// <summary>
    /// Back buttons close their sub-panel and always reopen the options panel.
    /// </summary>
    public void OnFinishesBackBtnTapped()
    {
        Debug.Log("Backbutton on finishes panel tapped");

        if (m_FinishesPanel.activeSelf)
        {
            m_FinishesPanel.SetActive(false);
        }

        m_OptionsPanel.SetActive(true);
    }

    public void OnCabinetOptionsBackBtnTapped()
    {
        Debug.Log("Backbutton on cabinet options panel tapped");

        if (m_CabinetOptionsPanel.activeSelf)
        {
            m_CabinetOptionsPanel.SetActive(false);
        }

        m_OptionsPanel.SetActive(true);
    }

    public void OnFinishBtnTapped()
    {
        Debug.Log("Finishes button tapped");

        m_OptionsPanel.SetActive(false);
        m_FinishesPanel.SetActive(true);
    }

    /// <summary>
    /// Oven, sink, chimney and fridge modules get no cabinet options, so the tap does nothing for
    /// them. For other modules, bottom-only entries are shown for bottom modules and top-only
    /// entries for top modules before the panels swap. A module must be selected.
    /// </summary>
    public void OnCabinetOptionsBtnTapped()
    {
        Debug.Log("Options button tapped");

        if (Singleton<SelectionManager>.Instance.CurSelectedModule.Info.Id != "KitchenOven" &&
            Singleton<SelectionManager>.Instance.CurSelectedModule.Info.Id != "Sink" && 
            Singleton<SelectionManager>.Instance.CurSelectedModule.Info.Id != "Chimney" &&
            Singleton<SelectionManager>.Instance.CurSelectedModule.Info.Id != "Fridge")
        {
            foreach (GameObject go in m_BottomCabinetOptionList)
            {
                go.SetActive(Singleton<SelectionManager>.Instance.CurSelectedModule.Info.Pos == ModuleInfo.PosType.Bottom);
            }

            foreach (GameObject go in m_TopCabinetOptionList)
            {
                go.SetActive(Singleton<SelectionManager>.Instance.CurSelectedModule.Info.Pos == ModuleInfo.PosType.Top);
            }

            m_OptionsPanel.SetActive(false);
            m_CabinetOptionsPanel.SetActive(true);
        }
    }

    public void ShowOptionsPanel(bool show)
    {
        m_OptionsPanel.SetActive(show);
    }

    /// <summary>
    /// Every placeholder is #, so fractions are rounded and zero prints no digits: 7.2 gives "7ft"
    /// and 0 gives "ft".
    /// </summary>
    public void SetOptionsHeight(float height)
    {
        m_OptionsHeightText.text = string.Format("{0:##,##,###}ft", height);
    }

    public void SetOptionsWidth(float width)
    {
        // The width is multiplied by ResizeRoom.FeetConverter before formatting, whereas
        // SetOptionsHeight formats its argument as given.
        width *= Singleton<ResizeRoom>.Instance.FeetConverter;
        m_OptionsWidthText.text = string.Format("{0:##,##,###}ft", width);
    }

    public void SetCurrentFinishColor(Color color)
    {
        m_CurrentFinishUI.color = color;
    }

    public void SetCurrentModuleIcon(Sprite icon)
    {
        m_CurrentModuleIconUI.sprite = icon;
    }


	[SerializeField]
	protected GameObject	m_AddButtonUI;
	[SerializeField]
	protected GameObject	m_CustomozationButtonUI;
	[SerializeField]
	protected GameObject	m_MenuButtonUI;
	[SerializeField]
	protected GameObject	m_DimsButtonUI;
	[SerializeField]
	protected GameObject	m_TopGridUI;

	[SerializeField]
	protected GameObject	m_AddModulePanel;
	[SerializeField]
	protected	GameObject	m_MenuPanel;
	[SerializeField]
	protected GameObject	m_CustomizationPanel;
	[SerializeField]
	protected GameObject	m_OptionsPanel;
	[SerializeField]
	protected GameObject	m_FinishesPanel;
	[SerializeField]
	protected GameObject	m_CabinetOptionsPanel;


	[SerializeField]
	protected Text	m_PriceTextFinishPanel;
	[SerializeField]
	protected Text	m_PriceTextModulePanel;

	[SerializeField]
	protected Text	m_OptionsHeightText;
	[SerializeField]
	protected Text	m_OptionsWidthText;
	[SerializeField]
	protected RawImage	m_CurrentFinishUI;
	[SerializeField]
	protected Image	m_CurrentModuleIconUI;

	[SerializeField]
	protected GameObject	m_FloorFinishPanel;
	[SerializeField]
	protected GameObject	m_WallColorPanel;

	[SerializeField]
	protected GameObject[]	m_BottomCabinetOptionList;
	[SerializeField]
	protected GameObject[]	m_TopCabinetOptionList;

	/// <summary>
	/// The three main panels are closed in both cases; the switch-view parent and the toolbar
	/// buttons follow the show argument.
	/// </summary>
	void ShowIcons(bool show)
	{
		m_AddModulePanel.SetActive(false);
		m_MenuPanel.SetActive(false);
		m_CustomizationPanel.SetActive(false);

		m_SwitchViewParent.SetActive(show);

		m_AddButtonUI.SetActive(show);
		m_MenuButtonUI.SetActive(show);
		m_CustomozationButtonUI.SetActive(show);
		m_DimsButtonUI.SetActive(show);
		m_TopGridUI.SetActive(show);
	}

	/// <summary>
	/// The floor and wall panels are mutually exclusive: opening one closes the other.
	/// </summary>
	public void OnFloorTextureBtnTapped()
	{
		if(m_WallColorPanel.activeSelf)
		{
			m_WallColorPanel.SetActive(false);
		}
		if(!m_FloorFinishPanel.activeSelf)
		{
			m_FloorFinishPanel.SetActive(true);
		}
	}

	public void OnWallColorBtnTapped()
	{
		if(m_FloorFinishPanel.activeSelf)
		{
			m_FloorFinishPanel.SetActive(false);
		}
		if(!m_WallColorPanel.activeSelf)
		{
			m_WallColorPanel.SetActive(true);
		}
	}

	//Switch view
	[SerializeField]
	protected GameObject	m_SwitchViewParent;
	[SerializeField]
	protected GameObject	m_LeftSwitch;
	[SerializeField]
	protected GameObject	m_RightSwitch;

	/// <summary>
	/// Side view shows the left switch and front view shows the right switch, so exactly one switch
	/// is active.
	/// </summary>
	void UpdateSwitches()
	{
		if(CamOnSideView)
		{
			m_LeftSwitch.SetActive(true);
			m_RightSwitch.SetActive(false);
		}
		else
		{
			m_LeftSwitch.SetActive(false);
			m_RightSwitch.SetActive(true);
		}
	}

	/// <summary>
	/// Unlike the C key this is not gated on _viewIn3D; it relies on ShowIcons hiding the switch
	/// parent in 3D.
	/// </summary>
	public void OnSwitchTapped()
	{
		ChangeToSideView();
	}
}
