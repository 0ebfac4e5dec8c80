/*
 * Drives the room configurator's on-screen controls. Unity UI buttons, toggles and sliders call
 * its public handlers. The handlers read and change shared state held by other singletons:
 * ConfigManager holds the product lists and global settings, InteractionManager the selected
 * product, and ProductManager creates and destroys products. They then refresh dims, layout and
 * price. Most handlers act on InteractionManager.CurrentSelectedProduct, so panels that depend on
 * a selection must only be opened once one is set. Size toggles are tied to values through
 * GameObject names containing "<value>Mm", and follow-up refreshes go through ExecuteFor, which
 * reruns a callback every frame for a set time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton MonoBehaviour that other code reaches as Singleton&lt;GUIManager&gt;.Instance;
/// AddSizeButtons wires its runtime toggles back to it that way. Every UI reference below is
/// assigned in the inspector and is used without null checks.
/// </summary>
public class GUIManager : Singleton<GUIManager> {

	#region UI Refs
	/// <summary>
	/// Camera that FocusCameraOnItem moves and rotates with iTween; MainCamera exposes it.
	/// </summary>
	[SerializeField]
	protected Camera m_MainCamera;

	//left buttons
	[SerializeField]
	protected GameObject m_AddPanel;
	/// <summary>
	/// The add, customize, menu, handles, softcloses, floor and wall panels each open from their
	/// own button handler. ShowLeftBtnPanels(false) closes all of them together.
	/// </summary>
	[SerializeField]
	protected GameObject m_CustomizePanel;
	[SerializeField]
	protected GameObject m_MenuPanel;
	[SerializeField]
	protected GameObject m_HandlesPanel;
	[SerializeField]
	protected GameObject m_SoftclosesPanel;
	/// <summary>
	/// UpdateHinges reads this toggle and copies its isOn into ConfigManager.IsHingesSelected.
	/// </summary>
	[SerializeField]
	protected Toggle m_HingesToggle;
	/// <summary>
	/// UpdateChannels reads this toggle and copies its isOn into ConfigManager.IsChannelsSelected.
	/// </summary>
	[SerializeField]
	protected Toggle m_ChannelsToggle;
	[SerializeField]
	protected GameObject m_FloorMatPanel;
	[SerializeField]
	protected GameObject m_WallMatPanel;

	//selection panels
	[SerializeField]
	protected GameObject m_WardrobeMainPanel;
	/// <summary>
	/// Product selection panels. HideAllSelectionPanels closes every one, and OpenProductMainPanel
	/// reopens the one for the selected family. The wardrobe main, wardrobe interiors and kids main
	/// panels also need a CanvasGroup, because HideInteriorsPanel fetches one from each.
	/// </summary>
	[SerializeField]
	protected GameObject m_WardrobeSizePanel;
	[SerializeField]
	protected GameObject m_WardrobeInteriorsPanel;
	[SerializeField]
	protected GameObject m_DimensionsPanel;
	[SerializeField]
	protected GameObject m_FinishesPanel;
	[SerializeField]
	protected GameObject m_MaterialsPanel;
	[SerializeField]
	protected GameObject m_LoftMainPanel;
	[SerializeField]
	protected GameObject m_KidsWardrobeMainPanel;
	[SerializeField]
	protected GameObject m_KidsWardrobeSizePanel;
	[SerializeField]
	protected GameObject m_KidsWardrobeDecalsPanel;
	[SerializeField]
	protected GameObject m_CornerWardrobeMainPanel;
	[SerializeField]
	protected GameObject m_CornerWardrobeSizePanel;
	[SerializeField]
	protected GameObject m_DresserMainPanel;
	[SerializeField]
	protected GameObject m_DresserSizePanel;
	[SerializeField]
	protected GameObject m_BookshelfMainPanel;
	/// <summary>
	/// UpdateFinish2UI shows this button only when FinishManager.RequireFinish2UI returns true.
	/// </summary>
	[SerializeField]
	protected GameObject m_BookshelfFinish2Btn;
	[SerializeField]
	protected GameObject m_GenericSplitUIMainPanel;
	/// <summary>
	/// Follows the same RequireFinish2UI check as the bookshelf finish-2 button.
	/// </summary>
	[SerializeField]
	protected GameObject m_GenericSplitUIFinish2Btn;
	/// <summary>
	/// OpenProductMainPanel sets this to "TV UNIT" or "STUDY TABLE", since both families share one
	/// split panel.
	/// </summary>
	[SerializeField]
	protected Text m_GenericSplitUIMainPanelHeading;
	/// <summary>
	/// Grid that AddWallUnitInteriorSprites fills with the interiors of the paired wall unit of a
	/// TV unit or study table.
	/// </summary>
	[SerializeField]
	protected Transform m_GenericWallUnitInteriorGridParent;

	//common sizes panel
	[SerializeField]
	protected GameObject m_GenericSizePanel;

	//additional shelves
	[SerializeField]
	protected GameObject m_AddShelvesBtn;

	//materials panel
	[SerializeField]
	protected Toggle m_PlywoodToggle;
	/// <summary>
	/// SetMaterialSelection shows the MDF and PLPB toggles alternately, and both stand for
	/// ConfigManager.ProductMaterial.PLPB.
	/// </summary>
	[SerializeField]
	protected Toggle m_PLPBToggle;
	[SerializeField]
	protected Toggle m_MDFToggle;

	//common
	[SerializeField]
	protected Toggle m_SwingingDoorBtnToggle;
	/// <summary>
	/// UpdateDoorBtnToggle syncs both door toggles from the selected product's DoorStyle.
	/// </summary>
	[SerializeField]
	protected Toggle m_SlidingDoorBtnToggle;
	[SerializeField]
	protected GameObject m_SwingingSizeBtnsParent;
	/// <summary>
	/// UpdateSizeButtons keeps exactly one of the swinging and sliding size groups active, chosen
	/// by ConfigManager.CurrentDoorType.
	/// </summary>
	[SerializeField]
	protected GameObject m_SlidingSizeBtnsParent;

	//top panel slider
	[SerializeField]
	protected Slider m_HeightSlider;
	/// <summary>
	/// The three room sliders hold feet, not millimetres. Start divides RoomResize's sizes by
	/// FtToMmFactor to fill them, and the slider-changed handlers multiply by the same factor to
	/// write back.
	/// </summary>
	[SerializeField]
	protected Slider m_WidthSlider;
	[SerializeField]
	protected Slider m_DepthSlider;
	[SerializeField]
	protected Text m_HeightSliderText;
	[SerializeField]
	protected Text m_WidthSliderText;
	[SerializeField]
	protected Text m_DepthSliderText;

	//switch view
	[SerializeField]
	protected Text m_View3DText;
	/// <summary>
	/// ShowUI hides these four objects while viewing in 3D and restores them on return.
	/// </summary>
	[SerializeField]
	protected GameObject m_SwitchViewObj;
	[SerializeField]
	protected GameObject m_TopPanelParentObj;
	[SerializeField]
	protected GameObject m_MenuParentObj;
	[SerializeField]
	protected GameObject m_ShareEmailParentObj;

	//open/close doors
	[SerializeField]
	protected Toggle m_OpenDoorsToggle;

	//sizes panel
	[SerializeField]
	protected GameObject m_SwingingWardrobeWidthParent;
	/// <summary>
	/// Toggle containers for the inspector-built size panels. SetSizePanelSelections turns on each
	/// child Toggle whose GameObject name contains the matching "&lt;mm&gt;Mm" text and turns the
	/// rest off.
	/// </summary>
	[SerializeField]
	protected GameObject m_SlidingWardrobeWidthParent;
	[SerializeField]
	protected GameObject m_WardrobeHeightParent;
	[SerializeField]
	protected GameObject m_WardrobeDepthParent;
	[SerializeField]
	protected GameObject m_KidsWardrobeWidthParent;
	[SerializeField]
	protected GameObject m_KidsWardrobeHeightParent;
	[SerializeField]
	protected GameObject m_KidsWardrobeDepthParent;
	/// <summary>
	/// Height toggles inside the dimensions panel. UpdateHeightSelectioninDimsPanel selects the one
	/// that matches ConfigManager.BottomSectionHeight.
	/// </summary>
	[SerializeField]
	protected GameObject m_WardrobeHeightParentInDimsPanel;
	[SerializeField]
	protected GameObject m_DressersHeightParent;
	[SerializeField]
	protected GameObject m_DressersWidhtParent;
	[SerializeField]
	protected GameObject m_DressersDepthParent;
	[SerializeField]
	protected GameObject m_LoftWidthParent;
	[SerializeField]
	protected GameObject m_CornerWardrobeWidthParent;
	[SerializeField]
	protected GameObject m_CornerWardrobeHeightParent;
	[SerializeField]
	protected GameObject m_CornerWardrobeDepthParent;
	/// <summary>
	/// Corner wardrobe width buttons. UpdateCornerWardrobeWidthButtons shows the 950 and 1100 pair
	/// when CurrentDepth is 500 and the 1050 and 1200 pair otherwise.
	/// </summary>
	[SerializeField]
	protected GameObject m_CW950MmButton;
	[SerializeField]
	protected GameObject m_CW1050MmButton;
	[SerializeField]
	protected GameObject m_CW1100MmButton;
	[SerializeField]
	protected GameObject m_CW1200MmButton;
	/// <summary>
	/// AddSizeButtons rebuilds these from scratch. Each must carry a ToggleGroup, and every child
	/// must have a Toggle, because the cleanup loops call GetComponent&lt;Toggle&gt;() on each
	/// child without checking.
	/// </summary>
	[SerializeField]
	protected GameObject m_SizePanelHeightParent;
	[SerializeField]
	protected GameObject m_SizePanelWidthParent;
	[SerializeField]
	protected GameObject m_SizePanelDepthParent;

	//help panel
	[SerializeField]
	protected GameObject m_ShiftCamLeftArrow;
	/// <summary>
	/// UpdateCamViewUI shows at most one of the two arrows, chosen from RoomResize.CameraFacing.
	/// </summary>
	[SerializeField]
	protected GameObject m_ShiftCamRightArrow;
	/// <summary>
	/// Help panel animator. Layer 0 is checked for states named "Displayed" and "Hidden", and it
	/// takes "show" and "hide" triggers.
	/// </summary>
	[SerializeField]
	protected Animator m_HelpAnimator;

	//change handles
	[SerializeField]
	protected GameObject m_ChangeHandleBtn;
	/// <summary>
	/// UpdateChangeHandleButton shows these handle-side buttons only for a single-door selection.
	/// </summary>
	[SerializeField]
	protected GameObject m_ChangeHandleBtn_KW;

	//mirrors
	[SerializeField]
	protected GameObject m_AddMirrorBtn;
	/// <summary>
	/// UpdateMirrorButton drives both mirror buttons from the selection's finish family, door style
	/// and mirror count.
	/// </summary>
	[SerializeField]
	protected GameObject m_RemoveMirrorBtn;

	//decals UI
	[SerializeField]
	protected GameObject m_RemoveDecalbtn;

	//top panel canvas parents
	[SerializeField]
	protected Transform m_LeftTopParent;
	/// <summary>
	/// Per-wall parents for the top-section canvases. UpdateTopSectionHeight lifts them to the
	/// bottom section height.
	/// </summary>
	[SerializeField]
	protected Transform m_FrontTopParent;
	[SerializeField]
	protected Transform m_RightTopParent;

	//price
	[SerializeField]
	protected Text m_FinalPrice;

	//generic prefabs
	[SerializeField]
	protected GameObject m_SizePanelGridElementPrefab;
	/// <summary>
	/// SetDeleteBtnParentToCanvas moves the shared delete button back under this transform.
	/// m_SizePanelGridElementPrefab above needs a Toggle and a Text in its children.
	/// </summary>
	[SerializeField]
	protected Transform m_CanvasProductUI;

	//new room
	[SerializeField]
	protected Text m_RoomNumberText;
	#endregion

	/// <summary>
	/// True while in orbit 3D view. ViewIn3DBtnTapped flips it along with the UI, while the
	/// ViewingIn3D setter changes only the flag.
	/// </summary>
	protected bool _viewingIn3D;


	#region Properties

	public Camera MainCamera { get { return m_MainCamera; } }

	public bool ViewingIn3D {
		get {return _viewingIn3D;}
		set {_viewingIn3D = value;}
	}

	#endregion

	#region Core UI Events

	/// <summary>
	/// Syncs the inspector-built size toggles to a product's dimensions, with one branch per
	/// family. Families without a branch only get the dims-panel height sync at the end.
	/// </summary>
	public void SetSizePanelSelections(ProductInfo info) {
		//set width
		if(info.Family == ProductInfo.ProductFamily.Wardrobe) {
			if(info.DoorStyle == ProductInfo.DoorType.Swinging) {
				// A Toggle is on only if its GameObject name contains the value followed by "Mm".
				// For example, a Width of 900 turns on a toggle named with "900Mm" and turns the
				// others off. Passing true to GetComponentsInChildren includes inactive toggles,
				// so hidden buttons are reset as well.
				var togs = m_SwingingWardrobeWidthParent.GetComponentsInChildren<Toggle>(true);
				foreach(var t in togs)
					t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Width.ToString()));

			} else {
				// Sliding wardrobes are sized as one run, so here the toggle matches the summed
				// width of all wardrobes on the selected product's wall rather than this product's
				// Width. GetWardrobesWidth reads the current selection, so one must be set.
				var togs = m_SlidingWardrobeWidthParent.GetComponentsInChildren<Toggle>(true);
				foreach(var t in togs) {
					t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", GetWardrobesWidth().ToString()));
				}
			}

			//set height
			var togs1 = m_WardrobeHeightParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs1)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Height.ToString()));

			//set depth
			var togs2 = m_WardrobeDepthParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs2)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Depth.ToString()));

		} else if(info.Family == ProductInfo.ProductFamily.KidsWardrobe) {
			//set width
			var togs = m_KidsWardrobeWidthParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Width.ToString()));

			//set height
			var togs1 = m_KidsWardrobeHeightParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs1)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Height.ToString()));

			//set depth
			var togs2 = m_KidsWardrobeDepthParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs2)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Depth.ToString()));

		} else if(info.Family == ProductInfo.ProductFamily.Loft || info.Family == ProductInfo.ProductFamily.HangingLoft) {
			//set width
			var togs = m_LoftWidthParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Width.ToString()));

		} else if(info.Family == ProductInfo.ProductFamily.Dresser) {
			//set h*w*d
			var togs = m_DressersHeightParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Height.ToString()));
			var togs1 = m_DressersWidhtParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs1)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Width.ToString()));
			var togs2 = m_DressersDepthParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs2)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Depth.ToString()));

		} else if(info.Family == ProductInfo.ProductFamily.CornerWardrobe) {
			//set h*w*d
			var togs = m_CornerWardrobeHeightParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Height.ToString()));
			// Corner width toggles are named by Width plus Depth. For example, Width 450 with
			// Depth 500 selects the "950Mm" toggle, which matches m_CW950MmButton.
			var togs1 = m_CornerWardrobeWidthParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs1)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", (info.Width + info.Depth).ToString()));
			var togs2 = m_CornerWardrobeDepthParent.GetComponentsInChildren<Toggle>(true);
			foreach(var t in togs2)
				t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", info.Depth.ToString()));
		}


		// Runs for every family, including those that matched no branch above.
		UpdateHeightSelectioninDimsPanel(info);

	}

	/// <summary>
	/// The toggle choice follows the shared ConfigManager.BottomSectionHeight; for example, a
	/// bottom height of 2100 turns on the toggle whose name contains "2100Mm".
	/// </summary>
	private void UpdateHeightSelectioninDimsPanel(ProductInfo info) {
		var togs = m_WardrobeHeightParentInDimsPanel.GetComponentsInChildren<Toggle>(true);
		foreach(var t in togs)
			t.isOn = t.gameObject.name.Contains(string.Format("{0}Mm", Singleton<ConfigManager>.Instance.BottomSectionHeight.ToString()));
	}

	/// <summary>
	/// Looks the level up by exact name in QualitySettings.names, and an unknown name re-applies
	/// the current level. Passing true as the second argument lets expensive changes such as
	/// anti-aliasing take effect.
	/// </summary>
	private void SetQualitySetting(string desiredQuality) {
		string[] names = QualitySettings.names;
		int index = System.Array.FindIndex(names, x => x == desiredQuality);

		if(index != -1) {
			QualitySettings.SetQualityLevel(index, true);
		} else {
			QualitySettings.SetQualityLevel(QualitySettings.GetQualityLevel(), true);
		}

		// masterTextureLimit 1 skips the top mipmap, halving texture resolution, and is used only
		// for "Beautiful". Every other name restores full-size textures.
		if(desiredQuality == "Beautiful") {
			QualitySettings.masterTextureLimit = 1;
		} else {
			QualitySettings.masterTextureLimit = 0;
		}
	}

	/// <summary>
	/// Both screen dimensions must be within 1024x768 to get the lower "Beautiful" level; 1280x720
	/// gets "Fantastic" because its width exceeds 1024. After that, panels are closed and the
	/// sliders filled before the default wardrobe is created, and the top canvas parents are placed
	/// last.
	/// </summary>
	private void Start() {
		//quality settings
		if(Screen.width <= 1024 && Screen.height <= 768)
		SetQualitySetting("Beautiful");
		else
		SetQualitySetting("Fantastic");

		ShowLeftBtnPanels(false);

		// RoomResize stores millimetres; dividing by FtToMmFactor gives the feet that the sliders
		// use.
		SetHeightValueToSlider(Singleton<RoomResize>.Instance.NewHeight / Singleton<ConfigManager>.Instance.FtToMmFactor);
		SetWidthValueToSlider(Singleton<RoomResize>.Instance.NewWidth / Singleton<ConfigManager>.Instance.FtToMmFactor);
		SetDepthValueToSlider(Singleton<RoomResize>.Instance.NewLength / Singleton<ConfigManager>.Instance.FtToMmFactor);

		// Every session starts with one 1200 mm swinging wardrobe.
		Singleton<ProductManager>.Instance.CreateProduct(ProductInfo.ProductFamily.Wardrobe, 1200, ProductInfo.DoorType.Swinging);

		UpdateTopSectionHeight();
	}

	/// <summary>
	/// Polled every frame. Escape, which Unity also reports for the Android back button, opens the
	/// exit confirmation dialog.
	/// </summary>
	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Singleton<DlgManager>.Instance.ShowExitDialog (true);
		}
	}

	/// <summary>
	/// The exit dialog's yes and no buttons only forward to DlgManager.
	/// </summary>
	public void OnExitPosBtnTapped() {
		Debug.Log ("On yes button tapped");
		Singleton<DlgManager>.Instance.OnExitYesTapped ();
	}

	public void OnExitNegBtnTapped() {
		Debug.Log ("On no button tapped");
		Singleton<DlgManager>.Instance.OnExitNoTapped ();
	}

	/// <summary>
	/// The left-button handlers only open their own panel. They are closed together through
	/// ShowLeftBtnPanels(false), for example on a background tap.
	/// </summary>
	public void AddBtnTapped() {
		Debug.Log ("Add panel button tapped");
		m_AddPanel.SetActive (true);
	}

	public void CustomizeBtnTapped() {
		Debug.Log ("Customize panel button tapped");
		m_CustomizePanel.SetActive (true);
	}

	public void MenuButtonTapped() {
		Debug.Log ("Menu panel button tapped");
		m_MenuPanel.SetActive (true);
	}

	public void EmailShareBtnTapped() {
		Debug.Log ("Email share button tapped");
		Singleton<SocialNetworkingScript>.Instance.EmailBtnTapped();
	}

	public void ShowAllInteriors() {
		Debug.Log ("Show all interiors button tapped");
		// With no products, the open-doors toggle is forced back off and nothing else happens.
		if(Singleton<ConfigManager>.Instance.GetProductList().Length < 1) {
			m_OpenDoorsToggle.isOn = false;
			return;
		}
		
		// Flips ProductManager's own flag instead of reading the toggle's value. The toggle and
		// the doors stay in step only while every change goes through here or through
		// CloseAllDoors.
		Singleton<ProductManager>.Instance.ShowAllInteriors(!Singleton<ProductManager>.Instance.ShowingAllInteriors);
	}

	public void ViewIn3DBtnTapped() {
		Debug.Log ("View in 3D button tapped");
		// Dims are turned off first through ToggleDims, which also closes the dimensions panel,
		// before any mode change.
		if (Singleton<DimsManager>.Instance.ShowingDims)
			ToggleDims ();

		HideAllSelectionPanels ();

		_viewingIn3D = !_viewingIn3D;

		if (_viewingIn3D) {
			ShowUI (false);

			// The selection is cleared and interaction disabled on entry, so no product stays
			// selected or editable while orbiting.
			if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null)
				Singleton<InteractionManager>.Instance.CurrentSelectedProduct = null;

			Singleton<OrbitCameraManager>.Instance.StartOrbitCam (null);
			Singleton<InteractionManager>.Instance.EnableInteraction (false);
			CloseAllDoors ();
			// The label names the mode the button leads to next: "Edit" while in 3D and "View"
			// while editing.
			m_View3DText.text = "Edit";
		} else {
			ShowUI (true);

			Singleton<OrbitCameraManager>.Instance.StopOrbitCam ();
			Singleton<InteractionManager>.Instance.EnableInteraction (true);
			m_View3DText.text = "View";
		}
	}

	public void SaveConfig() {
		Debug.Log ("Save button tapped");
	}

	public void UndoTapped() {
		Debug.Log ("Undo button tapped");
	}

	public void OrderNowBtnTapped() {
		Debug.Log ("Order now button tapped");
		// An empty configuration only shows a toast and never reaches the order flow.
		if(Singleton<ConfigManager>.Instance.GetProductList().Length < 1) {
			Singleton<DlgManager>.Instance.ShowToastMessage("There are no sections available.\nPlease add a section to the current configuration");
			return;
		}

		// A new order is created when either the order number or its token is null or empty. Only
		// when both are present is the configuration added to the existing cart.
		if(string.IsNullOrEmpty(Singleton<OrderPlacingManager>.Instance.OrderNumber) || string.IsNullOrEmpty(Singleton<OrderPlacingManager>.Instance.OrderTokenString))
			Singleton<OrderPlacingManager>.Instance.CreateNewOrder();
		else
			Singleton<ProductManager>.Instance.AddConfigToTheCart();
	}

	public void OrderNowCloseBtnTapped() {
		Debug.Log ("Closing order now panel");
		Singleton<OrderNow>.Instance.ShowDialog(false);
	}

	public void SubmitBtnTapped() {
		Debug.Log ("Submit button tapped");
		Singleton<OrderNow>.Instance.ShowDialog(true);
	}

	/// <summary>
	/// Deletes the selected product and whatever depends on it, then tidies the layout. A selection
	/// must exist, because it is dereferenced straight away.
	/// </summary>
	public void OnDeleteProductTapped() {
		Debug.Log ("Close button clicked");
		ProductBehaviour selProduct = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;

		// Plain lofts are removed as a group for their wall; every other family, including hanging
		// lofts, takes the first branch.
		if(selProduct.Info.Family != ProductInfo.ProductFamily.Loft) {
			// With sliding doors the wardrobes on a wall form one run, so deleting any of them
			// deletes every wardrobe with the selected product's Placement.
			if(selProduct.Info.Family == ProductInfo.ProductFamily.Wardrobe && Singleton<ConfigManager>.Instance.CurrentDoorType == ProductInfo.DoorType.Sliding) {
				//delete all wardrobes
				var wardProds = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, selProduct.Info.Placement);
				foreach(var w in wardProds)
					Singleton<ProductManager>.Instance.DestroyProduct(w);

			} else {
				// The product's own loft goes with it, and so does the paired wall unit of a TV
				// unit or study table.
				Singleton<ProductManager>.Instance.DestroyProduct(selProduct);
				if(selProduct.LoftObj != null)
					Singleton<ProductManager>.Instance.DestroyProduct(selProduct.LoftObj.GetComponent<ProductBehaviour>());

				//delete the wall unit attached with it if required
				if(selProduct is TVUnitBehaviour)
					Singleton<ProductManager>.Instance.DestroyProduct((selProduct as TVUnitBehaviour).WallUnitModelObj);
				if(selProduct is StudyTableBehaviour)
					Singleton<ProductManager>.Instance.DestroyProduct((selProduct as StudyTableBehaviour).WallUnitModelObj);

				//corner reset
				if(selProduct.Info.Family == ProductInfo.ProductFamily.CornerWardrobe)
					Singleton<ConfigManager>.Instance.CornerWardrobeWidth = 0f;

				// Also removes the corner wardrobe and its loft once the room has no other top or
				// bottom products left.
				CheckAndRemoveCornerWardrobe();
			}

		} else {
			// When hanging lofts exist on that wall, the user must confirm first. RemoveAllLofts
			// then runs later inside the dialog callback, while the steps after this block still
			// run at once.
			var lofts = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.HangingLoft, selProduct.Info.Placement);
			if(lofts.Length > 0) {
				Singleton<DlgManager>.Instance.ShowConfirmDialog("Confirm", "Removing wardrobe lofts will remove all lofts including hanging lofts. Are you sure you want to remove all lofts on this wall?", "Yes", "No", () => {
					RemoveAllLofts(selProduct);
				});
			} else {
				RemoveAllLofts(selProduct);
			}
		}

		// Returns the shared delete button to the product UI canvas now that the selected product
		// is gone.
		SetDeleteBtnParentToCanvas();
		Singleton<RoomResize>.Instance.UpdateWallParents();

		// Dims are redrawn every frame for one second through ExecuteFor so they follow the layout
		// as it settles. The arranger runs once, immediately, with no product.
		ExecuteFor(1f, () => {
			Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
		});

		Singleton<ProductArranger>.Instance.Arrange(null);
	}

	/// <summary>
	/// SetParent with its default worldPositionStays keeps the button's world position while
	/// changing its parent.
	/// </summary>
	public void SetDeleteBtnParentToCanvas() {
		Singleton<InteractionManager>.Instance.DeleteButton.SetParent (m_CanvasProductUI);
	}

	/// <summary>
	/// Removes the corner wardrobe once GetProductListByPosition, called with true, finds neither
	/// top nor bottom products.
	/// </summary>
	void CheckAndRemoveCornerWardrobe ()
	{
		var topProdList = Singleton<ConfigManager>.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, true);
		var bottomProdList = Singleton<ConfigManager>.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, true);

		if (topProdList.Length < 1 && bottomProdList.Length < 1) {
			RemoveCornerWardrobes ();
		}
	}

	/// <summary>
	/// Zeroes the shared corner width, then destroys only the first corner loft and the first
	/// corner wardrobe found. An empty list leaves everything unchanged.
	/// </summary>
	void RemoveCornerWardrobes ()
	{
		var cw = Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.CornerWardrobe);
		if (cw.Length > 0) {
			Singleton<ConfigManager>.Instance.CornerWardrobeWidth = 0;

			var cwloft = Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.CornerWardrobeLoft);
			// delete the corner wardrobe's loft
			if (cwloft != null && cwloft.Length > 0) {
				Singleton<ProductManager>.Instance.DestroyProduct (cwloft [0]);
			}
			Singleton<ProductManager>.Instance.DestroyProduct (cw [0]);
		}
	}

	/// <summary>
	/// Clears both plain and hanging lofts on the selected product's wall, and then the corner loft
	/// if no wall keeps a loft. Setting LoftsActive to false sends the next AddLoft on a wall with
	/// bottom sections down the path that rebuilds lofts over them.
	/// </summary>
	void RemoveAllLofts (ProductBehaviour selProduct)
	{
		var wardProds = Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.Loft, selProduct.Info.Placement);
		foreach (var w in wardProds)
			Singleton<ProductManager>.Instance.DestroyProduct (w);

		wardProds = Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.HangingLoft, selProduct.Info.Placement);
		foreach (var w in wardProds)
			Singleton<ProductManager>.Instance.DestroyProduct (w);

		//check and remove corner wardrobe loft
		CheckAndRemoveCornerLoft ();
		Singleton<ProductManager>.Instance.LoftsActive = false;
	}

	/// <summary>
	/// The corner loft is removed only when none of the left, front and right walls still has a
	/// loft.
	/// </summary>
	void CheckAndRemoveCornerLoft ()
	{
		if (!Singleton<ConfigManager>.Instance.DoesWallHaveLoft (ProductInfo.ProductPlacement.Left) &&
		    !Singleton<ConfigManager>.Instance.DoesWallHaveLoft (ProductInfo.ProductPlacement.Front) &&
		    !Singleton<ConfigManager>.Instance.DoesWallHaveLoft (ProductInfo.ProductPlacement.Right)) {
			// if no more lofts are there, remove corner wardrobe loft
			var topProdList = Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.CornerWardrobeLoft);
			if (topProdList.Length > 0) {
				Singleton<ProductManager>.Instance.DestroyProduct (topProdList [0]);
			}
		}
	}

	/// <summary>
	/// Nothing happens until the user confirms. Door type and kids mode are not reset, so the
	/// rebuilt default follows them: kids mode gives a 1200 mm kids wardrobe, swinging doors a 1200
	/// mm wardrobe, and sliding doors a 6 ft sliding run.
	/// </summary>
	public void Reset() {
		Debug.Log ("Reset button tapped");

		Singleton<DlgManager>.Instance.ShowConfirmDialog ("Confirm", "Do you really want to clear the current configuration?", "Yes", "No", ()=>{
			// The camera returns to the front wall before the products are removed and the front
			// wall anchor is updated.
			Singleton<RoomResize>.Instance.UpdateCameraView(RoomResize.CamFacing.Front);
			Singleton<ProductManager>.Instance.RemoveAllProducts ();
			Singleton<RoomResize>.Instance.UpdateFrontWallAnchor();
			Singleton<ProductManager>.Instance.DeactivateAllLofts();

			if(!Singleton<FinishManager>.Instance.KidsWardrobeMode) {
				if(Singleton<ConfigManager>.Instance.CurrentDoorType == ProductInfo.DoorType.Swinging)
				Singleton<ProductManager>.Instance.CreateProduct (ProductInfo.ProductFamily.Wardrobe, 1200, ProductInfo.DoorType.Swinging);
				else
				Singleton<ProductManager>.Instance.AddSlidingWardrobes (6, false);
			} else {
				Singleton<ProductManager>.Instance.CreateProduct(ProductInfo.ProductFamily.KidsWardrobe, 1200, ProductInfo.DoorType.Swinging);
			}

			if(Singleton<DimsManager>.Instance.ShowingDims) {
				Singleton<DimsManager>.Instance.ShowDims(false);
			}

			// The corner width is cleared after the rebuild, and wall parents are updated last so
			// they see the new products.
			Singleton<ConfigManager>.Instance.CornerWardrobeWidth = 0f;
			Singleton<RoomResize>.Instance.UpdateWallParents();
		});
	}

	public void OnBGTapped() {
		Debug.Log ("Front BG tapped");
		// Deselects the current product and closes every product-related overlay.
		if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null) {

			// Dragging is re-enabled on the product being deselected, if it has a Drag3D
			// component.
			if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct.GetComponent<Drag3D>() != null)
			Singleton<InteractionManager>.Instance.CurrentSelectedProduct.GetComponent<Drag3D>().EnableDrag(true);

			Singleton<InteractionManager>.Instance.CurrentSelectedProduct = null;
		}
		
		// A background tap also closes all left-button panels, settles mirrors through FixMirror
		// and closes every door.
		ShowLeftBtnPanels(false);
		Singleton<MirrorManager>.Instance.FixMirror ();

		CloseAllDoors ();
	}

	#endregion

	#region Size Buttons Events

	/// <summary>
	/// Closes only the five size panels. The width and depth handlers call it when FitInRoom
	/// refuses a size.
	/// </summary>
	public void HideAllSizePanels() {
		m_WardrobeSizePanel.SetActive(false);
		m_KidsWardrobeSizePanel.SetActive(false);
		m_CornerWardrobeSizePanel.SetActive(false);
		m_DresserSizePanel.SetActive(false);
		m_GenericSizePanel.SetActive(false);
	}

	/// <summary>
	/// Applies a new width to the selected product after two checks. With no selection, only the
	/// final wall-parent update runs.
	/// </summary>
	public void OnWidhtBtnTapped(float width) {
		Debug.Log("On width button tapped of size " + width);

		var curSel = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;

		// When FitInRoom fails, the size panels close and nothing changes.
		if(curSel != null && !Singleton<ProductManager>.Instance.FitInRoom(curSel.Info, width)) {
			HideAllSizePanels();
			return;
		}

		// Tapping the current width is a no-op apart from the final UpdateWallParents.
		if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null && Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Width != width) {
			//check if new width fits the room
			if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Position == ProductInfo.ProductPosition.Bottom) {
				// The room check swaps the old width for the new one in the front-wall running
				// total. With a bottom total of 3000, an old width of 900, a new width of 1200 and
				// a room width of 3300, 3000 - 900 + 1200 = 3300 passes, while 1350 gives 3450 and
				// is refused. Products not at the bottom are checked against TotalWidthFrontTop
				// instead.
				if((Singleton<ConfigManager>.Instance.TotalWidthFrontBottom - Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Width + width) > Singleton<ConfigManager>.Instance.CurrentRoomWidth) {
					Debug.LogWarning("Maximum size exceed on bottom");
					Singleton<DlgManager>.Instance.ShowMessage("Maximum size exceeded", "Please remove bottom sections or increase the size of the room to add new bottom sections", null);
					return;
				}
			} else {
				if((Singleton<ConfigManager>.Instance.TotalWidthFrontTop - Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Width + width) > Singleton<ConfigManager>.Instance.CurrentRoomWidth) {
					Debug.LogWarning("Maximum size exceed on top");
					Singleton<DlgManager>.Instance.ShowMessage("Maximum size exceeded", "Please remove top sections or increase the size of the room to add new top sections", null);
					return;
				}
			}

			//618A-3 : 900mm wardrobe interiors should not be stretched (3rd interior)
			if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Family == ProductInfo.ProductFamily.Wardrobe || Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Family == ProductInfo.ProductFamily.KidsWardrobe) {
				// Example: a wardrobe 1050 wide with interior index 5, shrunk to 600, drops to
				// index 3. Growing, or starting at 750 or below, leaves the index alone.
				if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Width > 750f && width < 900f && Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.InteriorIndex > 3) {
					Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.InteriorIndex = 3;
				}
			}

			if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Family == ProductInfo.ProductFamily.CornerWardrobe) {
				// The corner width stored in ConfigManager is the width plus the shared depth; for
				// example, 450 plus 500 gives 950.
				Singleton<ConfigManager>.Instance.CornerWardrobeWidth = width + Singleton<ConfigManager>.Instance.CurrentDepth;
				UpdateCornerWardrobeWidthButtons(Singleton<InteractionManager>.Instance.CurrentSelectedProduct);
				Singleton<RoomResize>.Instance.UpdateWallParents();
			}

			// Info is written before UpdateSize so the model rebuilds at the new width. TwoDoor
			// turns on above 750, so 900 is two-door and 750 is single-door.
			Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Width = width;
			Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.TwoDoor = width > 750;

			Singleton<InteractionManager>.Instance.CurrentSelectedProduct.UpdateSize();
			Singleton<InteractionManager>.Instance.UpdateDeleteBtn();
			Singleton<ConfigManager>.Instance.UpdateConfigString();

			// Refreshes the change-handle button because TwoDoor may have flipped.
			UpdateChangeHandleButton();

			// Dims and arrangement both rerun every frame for one second.
			ExecuteFor(1f, () => {
				Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
				Singleton<ProductArranger>.Instance.Arrange(null);
			});
			
			// The price is recalculated only when the width actually changed.
			Singleton<UsPriceCalculator>.Instance.CalculatePrice();
		}

		Singleton<RoomResize>.Instance.UpdateWallParents();
	}

	/// <summary>
	/// A TV unit changes its own height only. Any other selection, or no selection, changes the
	/// shared bottom height across all products.
	/// </summary>
	public void OnHeightBtnTapped(float height) {
		Debug.Log("On height button tapped of size " + height);
		ProductBehaviour curSel = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;
		if(curSel != null && curSel.Info.Family == ProductInfo.ProductFamily.BaseTVUnit) {
			// Compared against ConfigManager.TVUnitHeight, not against this unit's own
			// Info.Height.
			if(Singleton<ConfigManager>.Instance.TVUnitHeight != height) {
				curSel.Info.Height = height;
				curSel.UpdateSize();
			}
		} else {
			// Nothing changes when the tapped value equals the current BottomSectionHeight.
			if(Singleton<ConfigManager>.Instance.BottomSectionHeight != height) {
				var prodList = Singleton<ConfigManager>.Instance.GetProductList();
				foreach(var p in prodList) {
					// Lofts of every kind are set to MinLoftHeight instead of the tapped height.
					// TV units and wall units keep their own height, and that branch is where
					// BottomSectionHeight receives the new value.
					if(p.Info.Family != ProductInfo.ProductFamily.BaseTVUnit && p.Info.Family != ProductInfo.ProductFamily.WallUnit)
						p.Info.Height = p.Info.Family == ProductInfo.ProductFamily.Loft || p.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft || p.Info.Family == ProductInfo.ProductFamily.HangingLoft ? Singleton<ConfigManager>.Instance.MinLoftHeight : height;
					else {
						Singleton<ConfigManager>.Instance.BottomSectionHeight = height;
					}
					
					// The refresh calls sit inside the loop, so they run once per product and each
					// pass starts its own one-second dims coroutine.
					p.UpdateSize();
					UpdateTopSectionHeight();
					Singleton<InteractionManager>.Instance.UpdateDeleteBtn();
					Singleton<ProductManager>.Instance.UpdateTopSectionHeight();
					
					ExecuteFor(1f, () => {
						Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
					});
				}
			}
		}
		// The price is recalculated on every tap, whether or not anything changed.
		Singleton<UsPriceCalculator>.Instance.CalculatePrice();

	}

	/// <summary>
	/// Lifts the three top canvas parents to the bottom section height, converted from mm with
	/// MmToMtFactor. Each is stepped in from its wall by the skirting offset: +x on the left wall,
	/// -z on the front wall and -x on the right wall.
	/// </summary>
	void UpdateTopSectionHeight ()
	{
		//update canvas parents
		m_LeftTopParent.localPosition = new Vector3(Singleton<RoomResize>.Instance.SkirtingOffset, Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor, 0f);
		m_FrontTopParent.localPosition = new Vector3(0f, Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor, -Singleton<RoomResize>.Instance.SkirtingOffset);
		m_RightTopParent.localPosition = new Vector3(-Singleton<RoomResize>.Instance.SkirtingOffset, Singleton<ConfigManager>.Instance.BottomSectionHeight * Singleton<ConfigManager>.Instance.MmToMtFactor, 0f);
	}

	public void OnDepthBtnTapped(float depth) {
		Debug.Log("On depth button tapped of size " + depth);

		var curSel = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;
		// Fit is checked with the product's current width, not with the new depth.
		if(curSel != null && !Singleton<ProductManager>.Instance.FitInRoom(curSel.Info, curSel.Info.Width)) {
			HideAllSizePanels();
			return;
		}

		// Depth is global: it is stored in ConfigManager.CurrentDepth and copied to every product,
		// not just the selection.
		if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null && Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Depth != depth) {
			Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Depth = depth;
			Singleton<ConfigManager>.Instance.CurrentDepth = depth;

			var prodList = Singleton<ConfigManager>.Instance.GetProductList();
			foreach(var p in prodList) {
				// Called before the product's own Depth is overwritten. The corner button set
				// already follows the new CurrentDepth, while the SetSizePanelSelections call
				// inside it still reads the old Info.Depth. Non-corner products pass through
				// untouched.
				UpdateCornerWardrobeWidthButtons(p);
				p.Info.Depth = depth;
				p.UpdateSize();
			}

			Singleton<InteractionManager>.Instance.UpdateDeleteBtn();
			Singleton<ProductArranger>.Instance.Arrange(null);

			ExecuteFor(1f, () => {
				Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
			});
		}

		// Wall parents and price update on every tap, even when the depth was unchanged.
		Singleton<RoomResize>.Instance.UpdateWallParents();
		Singleton<UsPriceCalculator>.Instance.CalculatePrice();
	}

	#endregion

	#region Customize Panel Events

	/// <summary>
	/// Kids and normal wardrobes are not mixed. If normal wardrobes exist, the user must confirm,
	/// and they are destroyed inside the dialog callback before the kids wardrobe is added.
	/// </summary>
	public void AddKidsWardrobe() {
		Debug.Log ("Add kids wardrobe button tapped");

		var prodList = Singleton<ConfigManager>.Instance.GetProductList();
		var wardrobeProdList = System.Array.FindAll(prodList, (ProductBehaviour x) => {return x.Info.Family == ProductInfo.ProductFamily.Wardrobe;});
		if(wardrobeProdList.Length > 0) {
			Singleton<DlgManager>.Instance.ShowConfirmDialog("Confirm", "Adding a Kids' Wardrobe would remove normal wardrobes. Do you want to do this?", "YES", "NO",
				()=>{
					foreach(var w in wardrobeProdList)
						Singleton<ProductManager>.Instance.DestroyProduct(w);

					AddKidsWardrobe_Internal();
				});
		} else {
			AddKidsWardrobe_Internal();
		}
	}

	/// <summary>
	/// Picks the largest of 1200, 900, 600 and 450 that fits the free bottom space; for example,
	/// 1000 free gives 900. With less than 450 free, size stays 0 and CreateProduct is still called
	/// with it. Kids mode is switched on before creation.
	/// </summary>
	protected void AddKidsWardrobe_Internal() {
		float size = 0f;

		float availSpace = Singleton<ProductManager>.Instance.GetAvailableSpace(ProductInfo.ProductPosition.Bottom);
		
		if(availSpace >= 1200f) 			size = 1200f;
		else if(availSpace >= 900f) 	size = 900f;
		else if(availSpace >= 600f) 	size = 600f;
		else if(availSpace >= 450f) 	size = 450f;

		Singleton<FinishManager>.Instance.KidsWardrobeMode = true;
		Singleton<ProductManager>.Instance.CreateProduct(ProductInfo.ProductFamily.KidsWardrobe, size, ProductInfo.DoorType.Swinging);
	}

	/// <summary>
	/// The mirror of AddKidsWardrobe: any kids wardrobes need confirmation and are destroyed in the
	/// callback before a normal wardrobe is added.
	/// </summary>
	public void AddWardrobe() {
		Debug.Log ("Add wardrobe btn clicked");

		var prodList = Singleton<ConfigManager>.Instance.GetProductList();
		var wardrobeProdList = System.Array.FindAll(prodList, (ProductBehaviour x) => {return x.Info.Family == ProductInfo.ProductFamily.KidsWardrobe;});
		if(wardrobeProdList.Length > 0) {
			Singleton<DlgManager>.Instance.ShowConfirmDialog("Confirm", "Adding a normal wardrobe would remove Kids' wardrobes. Do you want to do this?", "YES", "NO",
				()=>{
					foreach(var w in wardrobeProdList)
						Singleton<ProductManager>.Instance.DestroyProduct(w);

					AddWardrobe_Internal();
				});
		} else {
			AddWardrobe_Internal();
		}
	}

	/// <summary>
	/// Swinging doors add one wardrobe sized by the free bottom space. Sliding doors add a 6 ft run
	/// through AddSlidingWardrobes(6, false) unless ConfigString already equals "33".
	/// </summary>
	protected void AddWardrobe_Internal() {
		float size = 0f;

		float availSpace = Singleton<ProductManager>.Instance.GetAvailableSpace(ProductInfo.ProductPosition.Bottom);

		if(Singleton<ConfigManager>.Instance.CurrentDoorType == ProductInfo.DoorType.Swinging) {

			// Example: 1100 free gives 1050, and anything below 450 leaves size at 0.
			if(availSpace >= 1200f) 			size = 1200f;
			else if(availSpace >= 1050f)		size = 1050f;
			else if(availSpace >= 900f) 		size = 900f;
			else if(availSpace >= 600f) 		size = 600f;
			else if(availSpace >= 450f) 		size = 450f;

			Singleton<FinishManager>.Instance.KidsWardrobeMode = false;
			Singleton<ProductManager>.Instance.CreateProduct(ProductInfo.ProductFamily.Wardrobe, size, ProductInfo.DoorType.Swinging);

		} else {

			// no more wardrobes to add if door config is 33.
			if(Singleton<ConfigManager>.Instance.ConfigString != "33") {
				// An empty wall needs at least 1800 mm free before a sliding run is started. When
				// wardrobes already exist, the call goes straight to AddSlidingWardrobes.
				var availableWardrobes = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe);
				if(availableWardrobes.Length == 0) {
					//618A-19
					if(availSpace >= 1800f) {
						Singleton<FinishManager>.Instance.KidsWardrobeMode = false;
						Singleton<ProductManager>.Instance.AddSlidingWardrobes (6, false);
					} else {
						Debug.Log("No space available to add wardrobes");
						Singleton<DlgManager>.Instance.ShowMessage("Maximum size exceeded", "Please remove other sections or increase the size of the room to add new sections", null);
					}
				} else {
					Singleton<FinishManager>.Instance.KidsWardrobeMode = false;
					Singleton<ProductManager>.Instance.AddSlidingWardrobes (6, false);
				}
				
			} else {
				Debug.Log ("Same config found");
			}
		}
		// Doors are closed and dims redrawn after every attempt, including refused ones.
		CloseAllDoors ();

		ExecuteFor(1f, () => {
			Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
		});
	}

	/// <summary>
	/// Largest of 900, 600, 300 or 290 that fits the free bottom space; 0 when less than 290 is
	/// free.
	/// </summary>
	public void AddBookShelf() {
		Debug.Log ("Add bookshelf button tapped");

		float size = 0f;
		float availSpace = Singleton<ProductManager>.Instance.GetAvailableSpace (ProductInfo.ProductPosition.Bottom);

		if(availSpace >= 900f) 	size = 900f;
		else if(availSpace >= 600f) size = 600f;
		else if(availSpace >= 300f) size = 300f;
		else if(availSpace >= 290f) size = 290f;
		
		Singleton<ProductManager>.Instance.CreateProduct (ProductInfo.ProductFamily.Bookshelf, size, ProductInfo.DoorType.Swinging);
	}

	/// <summary>
	/// Largest of 600 or 450 that fits; 0 when less than 450 is free.
	/// </summary>
	public void AddDresser() {
		Debug.Log ("Add dresser button tapped");

		float size = 0f;
		float availSpace = Singleton<ProductManager>.Instance.GetAvailableSpace (ProductInfo.ProductPosition.Bottom);
		
		if(availSpace >= 600f)		size = 600f;
		else if(availSpace >= 450f) size = 450f;
		
		Singleton<ProductManager>.Instance.CreateProduct (ProductInfo.ProductFamily.Dresser, size, ProductInfo.DoorType.Swinging);
	}

	/// <summary>
	/// Largest of 900, 750 or 600 that fits; 0 when less than 600 is free.
	/// </summary>
	public void AddStudyTable()
	{
		Debug.Log("Add study table button tapped");

		float size = 0f;
		float availSpace = Singleton<ProductManager>.Instance.GetAvailableSpace (ProductInfo.ProductPosition.Bottom);
		
		if(availSpace >= 900f)		size = 900f;
		else if(availSpace >= 750f) size = 750f;
		else if(availSpace >= 600f) size = 600f;
		
		Singleton<ProductManager>.Instance.CreateProduct (ProductInfo.ProductFamily.Studytable, size, ProductInfo.DoorType.Swinging);
	}

	/// <summary>
	/// Largest of 1050 or 900 that fits; 0 when less than 900 is free.
	/// </summary>
	public void AddTVUnit() {
		Debug.Log("Add tv unit button tapped");

		float size = 0f;
		float availSpace = Singleton<ProductManager>.Instance.GetAvailableSpace (ProductInfo.ProductPosition.Bottom);
		
		if(availSpace >= 1050f)		size = 1050f;
		else if(availSpace >= 900f) size = 900f;
		
		Singleton<ProductManager>.Instance.CreateProduct (ProductInfo.ProductFamily.BaseTVUnit, size, ProductInfo.DoorType.Swinging);
	}

	/// <summary>
	/// Adds lofts to the wall the camera faces. Left, Front and Right facings map to their own
	/// placement, and any other facing keeps the Front default.
	/// </summary>
	public void AddLoft() {
		Debug.Log ("Add loft btn clicked");

		// get the product position
		ProductInfo.ProductPlacement productPosition = ProductInfo.ProductPlacement.Front;
		if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left) {
			productPosition = ProductInfo.ProductPlacement.Left;
		} else if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front) {
			productPosition = ProductInfo.ProductPlacement.Front;
		} else if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right) {
			productPosition = ProductInfo.ProductPlacement.Right;
		}

		//check if a corner wardrobe exists in this wall
		//corner wardrobe's loft is added additionally
		ProductBehaviour[] cws = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);
		// When a corner wardrobe exists and the wall is Front, the bottom-product threshold rises
		// from 1 to 2.
		int bottomProdTargetCount = productPosition == ProductInfo.ProductPlacement.Front && cws.Length > 0 ? 2 : 1;

		// checking first if some lofts are there or if no of bottom products are more than no of lofts
		if (Singleton<ConfigManager>.Instance.DoesWallHaveLoft(productPosition) || Singleton<ConfigManager>.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, productPosition).Length < bottomProdTargetCount) {

			// A hanging loft is added when the wall already has a loft or has fewer bottom
			// products than the threshold. Otherwise, lofts are built over the bottom sections.
			Debug.Log ("Adding hanging lofts");
			float size = 0f;
			// Sized from the free top space: the largest of 1200, 900, 600 or 450 that fits, else
			// 0.
			float availSpace = Singleton<ProductManager>.Instance.GetAvailableSpace (ProductInfo.ProductPosition.Top);

			if(availSpace >= 1200f)		size = 1200f;
			else if(availSpace >= 900f) size = 900f;
			else if(availSpace >= 600f) size = 600f;
			else if(availSpace >= 450f) size = 450f;

			// Built at TopSectionHeight with the flag argument set when size exceeds 750, the same
			// threshold used for TwoDoor elsewhere. It is then handed to CreateTopProducts with a
			// null transform, false and 1f.
			ProductInfo info = new ProductInfo(ProductInfo.ProductFamily.HangingLoft, ProductInfo.ProductPosition.Top, ProductInfo.DoorType.Swinging, size, Singleton<ConfigManager>.Instance.TopSectionHeight, size > 750, false);
			Singleton<ProductManager>.Instance.CreateTopProducts(null, info, false, 1f);
			Singleton<ProductManager>.Instance.LoftsActive = true;

		} else {
			// Sorted left to right by local x, so the tops are created in wall order.
			ProductBehaviour[] bottomProducts = Singleton<ConfigManager>.Instance.GetProductListByPosition (ProductInfo.ProductPosition.Bottom, productPosition);
			System.Array.Sort (bottomProducts, (ProductBehaviour x, ProductBehaviour y) => {
				return x.transform.localPosition.x.CompareTo (y.transform.localPosition.x);
			});

			ProductBehaviour[] topProducts = Singleton<ConfigManager>.Instance.GetProductListByPosition (ProductInfo.ProductPosition.Top, productPosition);
			if (bottomProducts.Length > 0) {
				// Lofts are rebuilt over every bottom section when this wall has no top products
				// or lofts are inactive, as after RemoveAllLofts. Otherwise, a single extra loft
				// is added.
				if(topProducts.Length < 1 || !Singleton<ProductManager>.Instance.LoftsActive) {
					//618A-5,618A-36
					//check if loft is available
					if(Singleton<RoomResize>.Instance.NewHeight - Singleton<ConfigManager>.Instance.BottomSectionHeight < 600f) {
						 // Reached when less than 600 mm is left above the bottom sections: for
						 // example, 2650 - 2100 = 550 stops here, while 2700 - 2100 = 600 goes on.
						 Singleton<DlgManager>.Instance.ShowMessage("Info", "Cant add lofts. There should be a minimum height of 2ft available", null);
						 return;
					}
					Singleton<ProductManager>.Instance.LoftsActive = true;
					// adjHeight is the free height above the bottom sections as a multiple of
					// MinLoftHeight, passed as CreateTopProducts' last argument. The third
					// argument is true only for a corner wardrobe.
					float adjHeight = (Singleton<RoomResize>.Instance.NewHeight - Singleton<ConfigManager>.Instance.BottomSectionHeight) / Singleton<ConfigManager>.Instance.MinLoftHeight;
					for (int i = 0; i < bottomProducts.Length; i++) {
						Singleton<ProductManager>.Instance.CreateTopProducts(bottomProducts[i].transform, bottomProducts[i].Info, bottomProducts[i].Info.Family == ProductInfo.ProductFamily.CornerWardrobe, adjHeight);
					}
					// Any corner loft is created after all the per-section tops.
					Singleton<ProductManager>.Instance.CreateCornerWardrobeLoftIfRequired();
				} else {
					float size = 0f;
					float availSpace = Singleton<ProductManager>.Instance.GetAvailableSpace (ProductInfo.ProductPosition.Top);
					
					if(availSpace >= 1200f)		size = 1200f;
					else if(availSpace >= 900f) size = 900f;
					else if(availSpace >= 600f) size = 600f;
					else if(availSpace >= 450f) size = 450f;
					
					Singleton<ProductManager>.Instance.CreateProduct (ProductInfo.ProductFamily.Loft, size, ProductInfo.DoorType.Swinging);
				}
			} else {
				Debug.Log ("No bottom sections available to add lofts");
				Singleton<DlgManager>.Instance.ShowMessage ("Warning", "No bottom sections found.\nPlease add bottom sections to add lofts", null);
			}
		}
		// Doors are closed and dims redrawn after every attempt, including refused ones.
		CloseAllDoors ();

		ExecuteFor(1f, () => {
			Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
		});
	}

	/// <summary>
	/// Door-style changes go to ProductManager, and dims are hidden afterwards rather than redrawn;
	/// the sliding handler below does the same.
	/// </summary>
	public void OnSwingingDoorBtnTapped()
	{
		Debug.Log("Swinging door button tapped");
		Singleton<ProductManager>.Instance.ChangeToSwingingDoors ();
		Singleton<DimsManager>.Instance.ShowDims (false);
	}

	public void OnSlidingDoorBtnTapped()
	{
		Debug.Log("Sliding door button tapped");
		Singleton<ProductManager>.Instance.ChangeToSlidingDoors ();
		Singleton<DimsManager>.Instance.ShowDims (false);
	}

	/// <summary>
	/// The material index is passed straight through to the wall and floor material managers.
	/// </summary>
	public void OnWallMaterialTapped(int index) {
		Debug.Log("Wall material changed with index " + index);
		Singleton<WallMaterialManager>.Instance.SetWallMat(index);
	}

	public void OnFloorMaterialTapped(int index) {
		Debug.Log("Floor material changed with index " + index);
		Singleton<FloorMaterialManager>.Instance.SetFloorMat(index);
	}

	/// <summary>
	/// Requests a 6 ft (1800 mm) sliding run for the selected product's wall. It needs a selection,
	/// acts only with sliding doors, and is skipped when ConfigString already equals "33"; with
	/// swinging doors it does nothing.
	/// </summary>
	public void OnSixFtBtnTapped() {
		Debug.Log ("On six feet button tapped");
		if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null) {
			
			// no more wardrobes to add if door config is 33.
			if(Singleton<ConfigManager>.Instance.ConfigString != "33") {
				if(Singleton<ConfigManager>.Instance.CurrentDoorType == ProductInfo.DoorType.Sliding) {
					// The space check treats the current wardrobes' width as freed and adds 1800.
					// For example, a total of 3000, wardrobes of 2100 and a room of 3000 give 3000
					// - 2100 + 1800 = 2700, which fits.
					if((Singleton<ConfigManager>.Instance.TotalWidthFrontBottom - GetWardrobesWidth() + 1800) <= Singleton<ConfigManager>.Instance.CurrentRoomWidth) {
						Singleton<ProductManager>.Instance.AddSlidingWardrobes (6, false);
						Singleton<DimsManager>.Instance.ShowDims(false);
					} else {
						Singleton<DlgManager>.Instance.ShowMessage("Maximum size exceeded", "Requested size is more than space available. Please remove some sections", null);
						Debug.LogWarning("Requested size is more than space available. Please remove some sections");
					}
				}
			} else {
				Debug.Log ("Same config found");
			}
		}
	}

	/// <summary>
	/// Same flow as the 6 ft handler, using 7 ft, 2100 mm and the literal "55".
	/// </summary>
	public void OnSevenFtBtnTapped() {
		Debug.Log ("On seven feet button tapped");
		if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null) {
			
			// no more wardrobes to add if door config is 55.
			if(Singleton<ConfigManager>.Instance.ConfigString != "55") {
				if(Singleton<ConfigManager>.Instance.CurrentDoorType == ProductInfo.DoorType.Sliding) {
					if((Singleton<ConfigManager>.Instance.TotalWidthFrontBottom - GetWardrobesWidth() + 2100) <= Singleton<ConfigManager>.Instance.CurrentRoomWidth) {
						Singleton<ProductManager>.Instance.AddSlidingWardrobes (7, false);
						Singleton<DimsManager>.Instance.ShowDims(false);
					} else {
						Singleton<DlgManager>.Instance.ShowMessage("Maximum size exceeded", "Requested size is more than space available. Please remove some sections", null);
						Debug.LogWarning("Requested size is more than space available. Please remove some sections");
					}
				}
				
			} else {
				Debug.Log ("Same config found");
			}
		}
	}

	/// <summary>
	/// Same flow as the 6 ft handler, using 8 ft, 2400 mm and the literal "44".
	/// </summary>
	public void OnEightFtBtnTapped() {
		Debug.Log ("On eight feet button tapped");
		if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null) {
			
			// no more wardrobes to add if door config is 44.
			if(Singleton<ConfigManager>.Instance.ConfigString != "44") {
				if(Singleton<ConfigManager>.Instance.CurrentDoorType == ProductInfo.DoorType.Sliding) {
					if((Singleton<ConfigManager>.Instance.TotalWidthFrontBottom - GetWardrobesWidth() + 2400) <= Singleton<ConfigManager>.Instance.CurrentRoomWidth) {
						Singleton<ProductManager>.Instance.AddSlidingWardrobes (8, false);
						Singleton<DimsManager>.Instance.ShowDims(false);
					} else {
						Singleton<DlgManager>.Instance.ShowMessage("Maximum size exceeded", "Requested size is more than space available. Please remove some sections", null);
						Debug.LogWarning("Requested size is more than space available. Please remove some sections");
					}
				}
				
			} else {
				Debug.Log ("Same config found");
			}
		}
	}

	/// <summary>
	/// Same flow as the 6 ft handler, using 9 ft, 2700 mm and the literal "333".
	/// </summary>
	public void OnNineFtBtnTapped() {
		Debug.Log ("On nine feet button tapped");
		if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null) {
			
			// no more wardrobes to add if door config is 333.
			if(Singleton<ConfigManager>.Instance.ConfigString != "333") {
				if(Singleton<ConfigManager>.Instance.CurrentDoorType == ProductInfo.DoorType.Sliding) {
					if((Singleton<ConfigManager>.Instance.TotalWidthFrontBottom - GetWardrobesWidth() + 2700) <= Singleton<ConfigManager>.Instance.CurrentRoomWidth) {
						Singleton<ProductManager>.Instance.AddSlidingWardrobes (9, false);
						Singleton<DimsManager>.Instance.ShowDims(false);
					} else {
						Singleton<DlgManager>.Instance.ShowMessage("Maximum size exceeded", "Requested size is more than space available. Please remove some sections", null);
						Debug.LogWarning("Requested size is more than space available. Please remove some sections");
					}
				}
				
			} else {
				Debug.Log ("Same config found");
			}
		}
	}

	/// <summary>
	/// Sums Info.Width of every wardrobe that shares the selected product's Placement, giving 0
	/// when there are none. It needs a current selection.
	/// </summary>
	float GetWardrobesWidth ()
	{
		ProductBehaviour[] prods = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Placement);

		float width = 0;

		foreach (var p in prods)
			width += p.Info.Width;
		return width;
	}

	/// <summary>
	/// Reads the state before flipping it. Height toggles are synced only when dims are about to be
	/// shown and a bottom product exists, and the panel and dims always end in the same state.
	/// </summary>
	public void ToggleDims() {
		Debug.Log ("Toggling dims");

		bool showDims = Singleton<DimsManager>.Instance.ShowingDims;

		//Update dims panel height
		var products = Singleton<ConfigManager>.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, false);
		if(products.Length > 0 && !showDims) // it is already off and will be enabled, hence the check
			UpdateHeightSelectioninDimsPanel(products[0].Info);

		Singleton<DimsManager>.Instance.ShowDims (!showDims);
		m_DimensionsPanel.SetActive (!showDims);
	}


	/// <summary>
	/// Runs del repeatedly, once per frame, for numSecs seconds rather than once after a delay.
	/// Overlapping calls start independent coroutines.
	/// </summary>
	private void ExecuteFor(float numSecs, VoidDelegate del) {
		StartCoroutine(ExecuteFor_Coroutine(numSecs, del));
	}

	/// <summary>
	/// The first call happens inside StartCoroutine itself, then once at the end of each frame
	/// while elapsed time is at most numSecs; at 60 fps a one-second window gives about 61 calls.
	/// Time.time is scaled time, so a time scale of 0 keeps the loop going until the scale changes.
	/// </summary>
	private IEnumerator ExecuteFor_Coroutine(float numSecs, VoidDelegate del) {
		float startTime = Time.time;
		while(Time.time - startTime <= numSecs) {
			del();
			yield return new WaitForEndOfFrame();
		}
	}

	#endregion

	#region Manage Mirror Button

	/// <summary>
	/// After the mirror is added, all selection panels close and the selection is cleared.
	/// </summary>
	public void AddMirrorBtnTapped() {
		Debug.Log ("On add mirror button tapped");
		Singleton<MirrorManager>.Instance.AddMirror();
		HideAllSelectionPanels();
		Singleton<InteractionManager>.Instance.CurrentSelectedProduct = null;
	}

	/// <summary>
	/// Needs a selection. The mirror buttons are refreshed from the new mirror count.
	/// </summary>
	public void RemoveMirrorBtnTapped() {
		Debug.Log ("On remove mirror button tapped");
		Singleton<InteractionManager>.Instance.CurrentSelectedProduct.RemoveMirror();
		UpdateMirrorButton(Singleton<InteractionManager>.Instance.CurrentSelectedProduct);
	}

	#endregion

	#region Manage Handles Btn

	public void HandlesBtnTapped() {
		Debug.Log ("Handles button tapped");
		m_HandlesPanel.SetActive (true);
	}

	/// <summary>
	/// The index is cast straight to ConfigManager.HandleType, so each button's index must match a
	/// defined enum value. The price is recalculated afterwards.
	/// </summary>
	public void OnHandleSelect(int index) {
		Singleton<ConfigManager>.Instance.GlobalHandleType = (ConfigManager.HandleType)index;
		Singleton<UsPriceCalculator>.Instance.CalculatePrice();
		Debug.Log("handle selected : " + Singleton<ConfigManager>.Instance.GlobalHandleType);
	}

	#endregion

	#region Manage Softclose

	public void SoftclosesBtnTapped() {
		Debug.Log ("Soft closes button tapped");
		m_SoftclosesPanel.SetActive (true);
	}

	/// <summary>
	/// Copies the toggle into ConfigManager and reprices; UpdateChannels does the same for
	/// channels.
	/// </summary>
	public void UpdateHinges() {
		Singleton<ConfigManager>.Instance.IsHingesSelected = m_HingesToggle.isOn;
		Singleton<UsPriceCalculator>.Instance.CalculatePrice();
		Debug.Log("Is hingles selected : " + Singleton<ConfigManager>.Instance.IsHingesSelected);
	}

	public void UpdateChannels() {
		Singleton<ConfigManager>.Instance.IsChannelsSelected = m_ChannelsToggle.isOn;
		Singleton<UsPriceCalculator>.Instance.CalculatePrice();
		Debug.Log("Is channels selected : " + Singleton<ConfigManager>.Instance.IsChannelsSelected);
	}

	#endregion

	#region Manage Wall and Floor Mats

	public void WallBtnTapped()
	{
		Debug.Log("Wall button tapped");
		m_WallMatPanel.SetActive(true);
	}

	public void FloorBtnTapped()
	{
		Debug.Log("Floor button tapped");
		m_FloorMatPanel.SetActive(true);
	}

	#endregion

	#region View Controls

	public void LightingBtnTapped() {
		Debug.Log ("Lighting button tapped");
	}

	public void TemplatesBtnTapped() {
		Debug.Log ("Templates button tapped");
	}

	public void SavedConfigBtnTapped() {
		Debug.Log ("Saved configuration button tapped");
	}

	public void PricedDetailsBtnTapped() {
		Debug.Log ("Price details button tapped");
	}

	#endregion

	#region Help Panel
	/// <summary>
	/// The state check keeps the trigger from being set while the panel is already displayed, since
	/// an unconsumed Animator trigger stays set. HideHelpPanel guards "hide" the same way.
	/// </summary>
	public void HelpBtnTapped() {
		Debug.Log ("Help button tapped");
		if(!m_HelpAnimator.GetCurrentAnimatorStateInfo(0).IsName("Displayed"))
			m_HelpAnimator.SetTrigger("show");
	}

	public void HideHelpPanel() {
		Debug.Log("Hiding help panel");
		if(!m_HelpAnimator.GetCurrentAnimatorStateInfo(0).IsName("Hidden"))
			m_HelpAnimator.SetTrigger("hide");
	}

	#endregion

	#region Show Selection Panels
	/// <summary>
	/// Also closes the left-button panels. Any CanvasGroup fading set by HideInteriorsPanel is left
	/// as it is.
	/// </summary>
	public void HideAllSelectionPanels() {
		ShowLeftBtnPanels(false);

		m_WardrobeMainPanel.SetActive(false);
		m_WardrobeSizePanel.SetActive(false);
		m_WardrobeInteriorsPanel.SetActive(false);
		m_DimensionsPanel.SetActive(false);
		m_FinishesPanel.SetActive(false);
		m_MaterialsPanel.SetActive(false);
		m_LoftMainPanel.SetActive(false);
		m_KidsWardrobeMainPanel.SetActive(false);
		m_KidsWardrobeSizePanel.SetActive(false);
		m_KidsWardrobeDecalsPanel.SetActive(false);
		m_CornerWardrobeMainPanel.SetActive(false);
		m_CornerWardrobeSizePanel.SetActive(false);
		m_DresserMainPanel.SetActive(false);
		m_DresserSizePanel.SetActive(false);
		m_BookshelfMainPanel.SetActive(false);
		m_GenericSizePanel.SetActive(false);
		m_GenericSplitUIMainPanel.SetActive(false);
	}

	/// <summary>
	/// Opens or closes all seven left-button panels together; every call in this class passes
	/// false.
	/// </summary>
	private void ShowLeftBtnPanels(bool show) {
		m_AddPanel.SetActive(show);
		m_CustomizePanel.SetActive(show);
		m_MenuPanel.SetActive(show);
		m_FloorMatPanel.SetActive(show);
		m_WallMatPanel.SetActive(show);
		m_HandlesPanel.SetActive(show);
		m_SoftclosesPanel.SetActive(show);
	}

	/// <summary>
	/// Needs a selection. Closes everything, then opens one panel chosen by family; plain lofts and
	/// unlisted families end with no panel open. TV units and study tables share the split panel,
	/// which differs only in heading and wall-unit interiors.
	/// </summary>
	public void OpenProductMainPanel() {
		HideAllSelectionPanels();
		ProductBehaviour curSel = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;

		if(curSel.Info.Family == ProductInfo.ProductFamily.Wardrobe) {

			m_WardrobeMainPanel.SetActive(true);
			// Restores the CanvasGroups that HideInteriorsPanel(true) may have faded out.
			HideInteriorsPanel(false);
			UpdateDoorBtnToggle();
			UpdateMirrorButton(curSel);
			UpdateChangeHandleButton();

		} else if(curSel.Info.Family == ProductInfo.ProductFamily.KidsWardrobe) {
			
			m_KidsWardrobeMainPanel.SetActive(true);
			UpdateChangeHandleButton();
			Singleton<DecalsManager>.Instance.UpdateRemoveButtonState(curSel);

		} else if(curSel.Info.Family == ProductInfo.ProductFamily.CornerWardrobe) {
			m_CornerWardrobeMainPanel.SetActive(true);
			Singleton<ProductManager>.Instance.AddInteriorSprites();
			
		} else if(curSel.Info.Family == ProductInfo.ProductFamily.HangingLoft) {
			
			m_LoftMainPanel.SetActive(true);
			
		} else if(curSel.Info.Family == ProductInfo.ProductFamily.Dresser) {
			
			m_DresserMainPanel.SetActive(true);
			Singleton<ProductManager>.Instance.AddInteriorSprites();
			
		} else if(curSel.Info.Family == ProductInfo.ProductFamily.Bookshelf) {
			
			m_BookshelfMainPanel.SetActive(true);
			UpdateFinish2UI();
			Singleton<ProductManager>.Instance.AddInteriorSprites();
			
		} else if(curSel.Info.Family == ProductInfo.ProductFamily.BaseTVUnit) {
			
			m_GenericSplitUIMainPanel.SetActive(true);
			m_GenericSplitUIMainPanelHeading.text = "TV UNIT";
			UpdateFinish2UI();
			Singleton<ProductManager>.Instance.AddInteriorSprites();
			Singleton<ProductManager>.Instance.AddWallUnitInteriorSprites((curSel as TVUnitBehaviour).WallUnitModelObj, m_GenericWallUnitInteriorGridParent);

		} else if(curSel.Info.Family == ProductInfo.ProductFamily.Studytable) {
			
			m_GenericSplitUIMainPanel.SetActive(true);
			m_GenericSplitUIMainPanelHeading.text = "STUDY TABLE";
			UpdateFinish2UI();
			Singleton<ProductManager>.Instance.AddInteriorSprites();
			Singleton<ProductManager>.Instance.AddWallUnitInteriorSprites((curSel as StudyTableBehaviour).WallUnitModelObj, m_GenericWallUnitInteriorGridParent);

		}
	}

	/// <summary>
	/// Rebuilds the generic size panel's height, width and depth toggle columns from the
	/// InteriorsManager options for the product given.
	/// </summary>
	public void AddSizeButtons(ProductBehaviour curSelProduct) {
		var ch = Singleton<InteriorsManager>.Instance.GetHeightOptions(curSelProduct);

		//delete old toggle buttons
		for (int i = 0; i < m_SizePanelHeightParent.transform.childCount; i++) {
			// Unity's Destroy waits until the end of the frame, so childCount stays fixed and the
			// loop reaches every old child. Each child is first taken out of the ToggleGroup and
			// cleared of runtime listeners, so it cannot fire handlers or affect the group while
			// it lingers beside the new toggles.
			m_SizePanelHeightParent.transform.GetChild(i).gameObject.GetComponent<Toggle>().group = null;
			m_SizePanelHeightParent.transform.GetChild(i).gameObject.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
			Destroy(m_SizePanelHeightParent.transform.GetChild(i).gameObject);
		}

		//height
		foreach(var h in ch) {
			//instantiate
			GameObject sizeTogElem = Instantiate(m_SizePanelGridElementPrefab);
			// SetParent keeps world position by default, which can distort scale, so localScale is
			// reset to one afterwards.
			sizeTogElem.transform.SetParent(m_SizePanelHeightParent.transform);
			sizeTogElem.SetActive(true);
			sizeTogElem.transform.localScale = Vector3.one;
			// The name follows the same "<value>Mm" pattern that SetSizePanelSelections matches,
			// while the label shows the feet equivalent.
			sizeTogElem.name = h.Height.ToString() + "Mm Height";
			Text heightLbl = sizeTogElem.GetComponentInChildren<Text>();
			float equivFt = Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet(h.Height);
			heightLbl.text = equivFt.ToString() + " Ft";

			// Copied into a local so each listener captures its own value.
			float height = h.Height;
			// The listener ignores the bool, so it runs both when the toggle switches on and when
			// it switches off.
			sizeTogElem.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool x) {
				Singleton<GUIManager>.Instance.OnHeightBtnTapped(height);
			});
			sizeTogElem.GetComponent<Toggle>().group = m_SizePanelHeightParent.GetComponent<ToggleGroup>();
			// Setting isOn after the listener is attached fires it whenever the value changes, so
			// marking the current height calls OnHeightBtnTapped with that height.
			sizeTogElem.GetComponent<Toggle>().isOn = false;
			if(curSelProduct.Info.Height == h.Height) {
				sizeTogElem.GetComponent<Toggle>().isOn = true;
			}
		}
		
		//width
		var cw = Singleton<InteriorsManager>.Instance.GetWidthOptions(curSelProduct);
		
		//delete old toggle buttons
		for (int i = 0; i < m_SizePanelWidthParent.transform.childCount; i++) {
			m_SizePanelWidthParent.transform.GetChild(i).gameObject.GetComponent<Toggle>().group = null;
			m_SizePanelWidthParent.transform.GetChild(i).gameObject.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
			Destroy(m_SizePanelWidthParent.transform.GetChild(i).gameObject);
		}

		foreach(var w in cw) {
			//instantiate
			GameObject sizeTogElem = Instantiate(m_SizePanelGridElementPrefab);
			sizeTogElem.transform.SetParent(m_SizePanelWidthParent.transform);
			sizeTogElem.SetActive(true);
			sizeTogElem.transform.localScale = Vector3.one;
			sizeTogElem.name = w.Width.ToString() + "Mm Width";
			Text widthLbl = sizeTogElem.GetComponentInChildren<Text>();
			float equivFt = Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet(w.Width);
			widthLbl.text = equivFt.ToString() + " Ft";

			float width = w.Width;
			sizeTogElem.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool x) {
				Singleton<GUIManager>.Instance.OnWidhtBtnTapped(width);
			});
			sizeTogElem.GetComponent<Toggle>().group = m_SizePanelWidthParent.GetComponent<ToggleGroup>();
			// A matching width fires OnWidhtBtnTapped with the product's own width. That skips the
			// resize, but still runs the FitInRoom check and UpdateWallParents.
			sizeTogElem.GetComponent<Toggle>().isOn = curSelProduct.Info.Width == w.Width;
		}
		
		//depth
		var cd = Singleton<InteriorsManager>.Instance.GetDepthOptions(curSelProduct);
		
		//delete old toggle buttons
		for (int i = 0; i < m_SizePanelDepthParent.transform.childCount; i++) {
			m_SizePanelDepthParent.transform.GetChild(i).gameObject.GetComponent<Toggle>().group = null;
			m_SizePanelDepthParent.transform.GetChild(i).gameObject.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
			Destroy(m_SizePanelDepthParent.transform.GetChild(i).gameObject);
		}

		foreach(var d in cd) {
			//instantiate
			GameObject sizeTogElem = Instantiate(m_SizePanelGridElementPrefab);
			sizeTogElem.transform.SetParent(m_SizePanelDepthParent.transform);
			sizeTogElem.SetActive(true);
			sizeTogElem.transform.localScale = Vector3.one;
			sizeTogElem.name = d.Depth.ToString() + "Mm Depth";
			Text depthLbl = sizeTogElem.GetComponentInChildren<Text>();
			float equivFt = Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet(d.Depth);
			depthLbl.text = equivFt.ToString() + " Ft";

			float depth = d.Depth;
			sizeTogElem.GetComponent<Toggle>().onValueChanged.AddListener(delegate(bool x) {
				Singleton<GUIManager>.Instance.OnDepthBtnTapped(depth);
			});
			sizeTogElem.GetComponent<Toggle>().group = m_SizePanelDepthParent.GetComponent<ToggleGroup>();
			// A matching depth fires OnDepthBtnTapped. With the depth unchanged it skips the
			// update, but still reprices and updates wall parents.
			sizeTogElem.GetComponent<Toggle>().isOn = curSelProduct.Info.Depth == d.Depth;
		}
	}
	#endregion

	/// <summary>
	/// Acts only on corner wardrobes. It picks the visible width-button pair from CurrentDepth,
	/// resets Info.Width to 450 in both branches, resyncs the toggles and updates wall parents;
	/// with depth 500 the corner total becomes 450 + 500 = 950.
	/// </summary>
	void UpdateCornerWardrobeWidthButtons (ProductBehaviour curSel)
	{
		if(curSel.Info.Family == ProductInfo.ProductFamily.CornerWardrobe) {
			// if depth is 50 cm
			if(Singleton<ConfigManager>.Instance.CurrentDepth == 500f) {
				m_CW950MmButton.SetActive(true);
				m_CW1050MmButton.SetActive(false);
				m_CW1100MmButton.SetActive(true);
				m_CW1200MmButton.SetActive(false);
				curSel.Info.Width = 450;
			} else {
				m_CW950MmButton.SetActive(false);
				m_CW1050MmButton.SetActive(true);
				m_CW1100MmButton.SetActive(false);
				m_CW1200MmButton.SetActive(true);
				curSel.Info.Width = 450;
			}
			SetSizePanelSelections(curSel.Info);
			Singleton<RoomResize>.Instance.UpdateWallParents();
		}
	}

	#region Manage Change Handle Btn
	/// <summary>
	/// Needs a selection; the handle side change itself is left to the product.
	/// </summary>
	public void OnChangeHandleBtnTapped() {
		Debug.Log("On change handle button tapped");

		ProductBehaviour curSel = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;
		curSel.ChangeHandleSide();
	}

	/// <summary>
	/// Needs a selection. Families other than wardrobe and kids wardrobe leave both buttons
	/// untouched.
	/// </summary>
	public void UpdateChangeHandleButton ()
	{
		ProductBehaviour curSel = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;

		if (curSel.Info.Family == ProductInfo.ProductFamily.Wardrobe) {
			m_ChangeHandleBtn.SetActive (!curSel.Info.TwoDoor);
		} else if(curSel.Info.Family == ProductInfo.ProductFamily.KidsWardrobe) {
			m_ChangeHandleBtn_KW.SetActive (!curSel.Info.TwoDoor);
		}
	}

	#endregion

	#region Manage Mirror Buttons

	/// <summary>
	/// Two finish families, compared by literal name, never get mirror buttons. Otherwise a
	/// swinging two-door product takes up to two mirrors and a single-door or sliding product one;
	/// for example, a two-door product with one mirror shows both add and remove.
	/// </summary>
	public void UpdateMirrorButton(ProductBehaviour curSelProd) {
		if(curSelProd.Info.FinishFamily != "Bonneville" && curSelProd.Info.FinishFamily != "MacKenzie") {
			if(curSelProd.Info.DoorStyle == ProductInfo.DoorType.Swinging) {
				if(curSelProd.Info.TwoDoor) {
					m_AddMirrorBtn.SetActive(curSelProd.NumMirrors < 2);
					m_RemoveMirrorBtn.SetActive(curSelProd.NumMirrors > 0);
				} else {
					m_AddMirrorBtn.SetActive(curSelProd.NumMirrors == 0);
					m_RemoveMirrorBtn.SetActive(curSelProd.NumMirrors > 0);
				}
			} else {
				m_AddMirrorBtn.SetActive(curSelProd.NumMirrors == 0);
				m_RemoveMirrorBtn.SetActive(curSelProd.NumMirrors > 0);
			}
		} else {
			m_AddMirrorBtn.SetActive(false);
			m_RemoveMirrorBtn.SetActive(false);
		}
	}

	/// <summary>
	/// Applies the same rules to the current selection, which must be set.
	/// </summary>
	public void UpdateMirrorButton() {
		ProductBehaviour curSelProd = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;

		if(curSelProd.Info.FinishFamily != "Bonneville" && curSelProd.Info.FinishFamily != "MacKenzie") {
			if(curSelProd.Info.DoorStyle == ProductInfo.DoorType.Swinging) {
				if(curSelProd.Info.TwoDoor) {
					m_AddMirrorBtn.SetActive(curSelProd.NumMirrors < 2);
					m_RemoveMirrorBtn.SetActive(curSelProd.NumMirrors > 0);
				} else {
					m_AddMirrorBtn.SetActive(curSelProd.NumMirrors == 0);
					m_RemoveMirrorBtn.SetActive(curSelProd.NumMirrors > 0);
				}
			} else {
				m_AddMirrorBtn.SetActive(curSelProd.NumMirrors == 0);
				m_RemoveMirrorBtn.SetActive(curSelProd.NumMirrors > 0);
			}
		} else {
			m_AddMirrorBtn.SetActive(false);
			m_RemoveMirrorBtn.SetActive(false);
		}
	}

	#endregion

	#region Manage Door Btns

	/// <summary>
	/// Both toggles follow the selected product's DoorStyle, so exactly one is on for either door
	/// type.
	/// </summary>
	private void UpdateDoorBtnToggle()
	{
		m_SwingingDoorBtnToggle.isOn = Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.DoorStyle == ProductInfo.DoorType.Swinging;
		m_SlidingDoorBtnToggle.isOn = Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.DoorStyle == ProductInfo.DoorType.Sliding;
	}


	#endregion

	#region Finishes Btn

	/// <summary>
	/// Ignored without a selection. FinishManager fills the shared finishes panel here, and
	/// Finishes2BtnTapped fills the same panel through AddFinishes2.
	/// </summary>
	public void FinishesBtnTapped() {
		Debug.Log("On finishes button tapped");

		if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null) {
			m_FinishesPanel.SetActive(true);
			Singleton<FinishManager>.Instance.AddFinishes(Singleton<InteractionManager>.Instance.CurrentSelectedProduct);
		}
	}

	public void Finishes2BtnTapped() {
		Debug.Log("On finishes2 button tapped");

		if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null) {
			m_FinishesPanel.SetActive(true);
			Singleton<FinishManager>.Instance.AddFinishes2(Singleton<InteractionManager>.Instance.CurrentSelectedProduct);
		}
	}

	#endregion

	#region Materials Btn

	public void MaterialsBtnTapped() {
		Debug.Log("On materials buton tapped");

		if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null) {
			m_MaterialsPanel.SetActive(true);
			SetMaterialSelection();
		}
	}

	/// <summary>
	/// The plywood toggle is shown for every product. The second toggle is PLPB for products
	/// FinishManager treats as wardrobe finishes and MDF otherwise, and either one is on when the
	/// global material is PLPB.
	/// </summary>
	private void SetMaterialSelection() {
		var curProduct = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;

		m_PlywoodToggle.isOn = Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.Plywood;
		if(Singleton<FinishManager>.Instance.IsWardrobeFinish(curProduct)) {
			m_MDFToggle.gameObject.SetActive(false);
			m_PLPBToggle.gameObject.SetActive(true);
			m_PLPBToggle.isOn = Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB;
		} else {
			m_MDFToggle.gameObject.SetActive(true);
			m_PLPBToggle.gameObject.SetActive(false);
			m_MDFToggle.isOn = Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB;
		}
	}

	/// <summary>
	/// Index 0 selects plywood and any other index selects PLPB, so the MDF toggle also stores
	/// PLPB. The price follows.
	/// </summary>
	public void MaterialButtonTapped(int materialIndex) {
		if(materialIndex == 0)
			Singleton<ConfigManager>.Instance.GlobalMaterial = ConfigManager.ProductMaterial.Plywood;
		else 
			Singleton<ConfigManager>.Instance.GlobalMaterial = ConfigManager.ProductMaterial.PLPB;

		Debug.Log("Material selected : " + Singleton<ConfigManager>.Instance.GlobalMaterial);
		Singleton<UsPriceCalculator>.Instance.CalculatePrice();
	}

	#endregion

	#region Size Btn
	/// <summary>
	/// Needs a selection; its info drives which corner size toggles are on.
	/// </summary>
	public void CornerWardrobeSizeBtnTapped() {
		Debug.Log("On corner wardrobe size button tapped");
		m_CornerWardrobeSizePanel.SetActive(true);
		
		SetSizePanelSelections(Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info);
	}

	/// <summary>
	/// Opens the generic panel and rebuilds its toggles for the selection, which must be set.
	/// </summary>
	public void SizeBtnTapped() {
		Debug.Log("Size button tapped on " + Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Family.ToString());
		m_GenericSizePanel.SetActive(true);
		AddSizeButtons(Singleton<InteractionManager>.Instance.CurrentSelectedProduct);
	}

	public void DresserSizeBtnTapped() {
		Debug.Log("On Dresser size button tapped");
		m_DresserSizePanel.SetActive(true);
	}

	/// <summary>
	/// Shows the size button group that matches the global door type.
	/// </summary>
	public void WardrobeSizeBtnTapped() {
		Debug.Log("On Wardrobe size button tapped");
		m_WardrobeSizePanel.SetActive(true);
		UpdateSizeButtons();
	}
	#endregion

	#region Kids Wardrobe Size Btn

	public void KidsWardrobeSizeBtnTapped() {
		Debug.Log("Kids wardrobe size button tapped");
		m_KidsWardrobeSizePanel.SetActive(true);
	}

	public void DecalsBtnTapped() {
		Debug.Log("Decals button clicked");
		m_KidsWardrobeDecalsPanel.SetActive(true);
		Singleton<DecalsManager>.Instance.AddDecalsToPanel();
	}

	public void DecalsRemovebtnTapped() {
		Singleton<DecalsManager>.Instance.RemoveCurrentWardrobeDecal();
	}

	public void ChangeDecalsRemoveBtnState(bool active) {
		m_RemoveDecalbtn.SetActive(active);
	}

	#endregion

	#region Wardrobe Interiors Btn

	void UpdateSizeButtons() {
		m_SwingingSizeBtnsParent.SetActive(Singleton<ConfigManager>.Instance.CurrentDoorType == ProductInfo.DoorType.Swinging);
		m_SlidingSizeBtnsParent.SetActive(Singleton<ConfigManager>.Instance.CurrentDoorType == ProductInfo.DoorType.Sliding);
	}

	/// <summary>
	/// Both interiors handlers show the add-shelves button, but only this one also asks
	/// AdtnlShelvesManager to show shelves.
	/// </summary>
	public void WardorbeInteriorsBtnTapped() {
		Debug.Log("On Wardrobe interiors button tapped");
		m_WardrobeInteriorsPanel.SetActive(true);
		HideInteriorsPanel(false);
		Singleton<ProductManager>.Instance.AddInteriorSprites();
		Singleton<AdtnlShelvesManager>.Instance.ShowShelves();
		ShowShelvesBtn(true);
	}

	public void KidsWardrobesInteriorsBtnTapped() {
		Debug.Log("On Kids Wardrobes interiors button tapped");

		m_WardrobeInteriorsPanel.SetActive(true);
		HideInteriorsPanel(false);
		Singleton<ProductManager>.Instance.AddInteriorSprites();
		ShowShelvesBtn(true);
	}

	void ShowShelvesBtn (bool show)
	{
		m_AddShelvesBtn.SetActive (show);
	}

	#endregion

	#region Slider Btns
	
	//height
	public void SetHeightValueToSlider(float newHeight) {
		Debug.Log("Height slider value set to " + newHeight);
		m_HeightSlider.value = newHeight;
	}

	//width
	public void SetWidthValueToSlider(float newWidth) {
		Debug.Log("Width slider value set to " + newWidth);
		m_WidthSlider.value = newWidth;
	}

	//depth
	public void SetDepthValueToSlider(float newDepth) {
		Debug.Log("Depth slider value set to " + newDepth);
		m_DepthSlider.value = newDepth;
	}

	/// <summary>
	/// Slider feet times FtToMmFactor gives the room height in mm stored in RoomResize. Only the
	/// height handler also updates the top section height and the price.
	/// </summary>
	public void OnHeightSliderValueChanged() {
		Debug.Log("Changing height slider value to " + m_HeightSlider.value);
		Singleton<RoomResize>.Instance.NewHeight = m_HeightSlider.value * Singleton<ConfigManager>.Instance.FtToMmFactor;
		Singleton<ProductManager>.Instance.UpdateTopSectionHeight();
		// The {0:##.#} format prints 8 as "8ft " and 8.5 as "8.5ft "; the width and depth labels
		// use the same format.
		m_HeightSliderText.text = string.Format("{0:##.#}ft ", m_HeightSlider.value);
		Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
		Singleton<RoomResize>.Instance.UpdateCameraView(false);

		Singleton<UsPriceCalculator>.Instance.CalculatePrice();
	}

	public void OnWidhtSliderValueChanged() {
		Debug.Log("Changing width slider value to " + m_WidthSlider.value);
		Singleton<RoomResize>.Instance.NewWidth = m_WidthSlider.value * Singleton<ConfigManager>.Instance.FtToMmFactor;
		m_WidthSliderText.text = string.Format("{0:##.#}ft ", m_WidthSlider.value);
		Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
		Singleton<RoomResize>.Instance.UpdateCameraView(false);
	}

	public void OnDepthSliderValueChanged() {
		Debug.Log("Changing depth slider value to " + m_DepthSlider.value);
		Singleton<RoomResize>.Instance.NewLength = m_DepthSlider.value * Singleton<ConfigManager>.Instance.FtToMmFactor;
		m_DepthSliderText.text = string.Format("{0:##.#}ft ", m_DepthSlider.value);
		Singleton<DimsManager>.Instance.ShowDims(Singleton<DimsManager>.Instance.ShowingDims);
		Singleton<RoomResize>.Instance.UpdateCameraView(false);
	}

	#endregion

	void ShowUI (bool show)
	{
		m_SwitchViewObj.SetActive (show);
		m_TopPanelParentObj.SetActive (show);
		m_MenuParentObj.SetActive (show);
		m_ShareEmailParentObj.SetActive (show);
	}

	/// <summary>
	/// Closes every product's interiors and turns the open-doors toggle off so it reads closed.
	/// </summary>
	public void CloseAllDoors() {
		Singleton<ProductManager>.Instance.ShowAllInteriors (false);
		m_OpenDoorsToggle.isOn = false;
	}

	/// <summary>
	/// Closes interiors on every product except the one given, passing true as ShowInteriors'
	/// second argument.
	/// </summary>
	public void CloseOtherDoors(ProductBehaviour product) {
		var prodList = Singleton<ConfigManager>.Instance.GetProductList();

		foreach(var p in prodList) {
			if(p != product) {
				p.ShowInteriors(false, true);
			}
		}
	}

	/// <summary>
	/// Switches to the left wall and drops the selection. RightArrowTapped returns to the front
	/// wall, not to the right one.
	/// </summary>
	public void LeftArrowTapped() {
		Debug.Log("Shift camera left arrow tapped");
		Debug.Log("Camera turning left side");
		Singleton<RoomResize>.Instance.CameraFacing = RoomResize.CamFacing.Left;
		Singleton<RoomResize>.Instance.UpdateCameraView(false);

		if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null) {
			Singleton<InteractionManager>.Instance.CurrentSelectedProduct = null;
		}
	}

	public void RightArrowTapped() {
		Debug.Log("Shift camera right arrow tapped");
		Debug.Log("Camera turning front side");
		Singleton<RoomResize>.Instance.CameraFacing = RoomResize.CamFacing.Front;
		Singleton<RoomResize>.Instance.UpdateCameraView(false);

		if(Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null) {
			Singleton<InteractionManager>.Instance.CurrentSelectedProduct = null;
		}
	}

	/// <summary>
	/// Front shows only the left arrow and Left shows only the right arrow; any other facing leaves
	/// both arrows as they were.
	/// </summary>
	public void UpdateCamViewUI() {
		if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front) {
			m_ShiftCamLeftArrow.SetActive(true);
			m_ShiftCamRightArrow.SetActive(false);
		} else if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left) {
			m_ShiftCamLeftArrow.SetActive(false);
			m_ShiftCamRightArrow.SetActive(true);
		}
	}

	/// <summary>
	/// Slides the camera along the current wall until it lines up with the product, keeping the
	/// other coordinates: along z on the side walls and along x on the front wall.
	/// </summary>
	public void FocusCameraOnItem(ProductBehaviour product) {
		Debug.Log("Focussing camera on item " + product);

		Vector3 newCamPos = m_MainCamera.transform.position;

		if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left || Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right) {
			newCamPos.z = product.transform.position.z;
		} else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front) {
			newCamPos.x = product.transform.position.x;
		} else if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.LeftCorner) {
			// From a corner view the camera jumps to the preset view for the product's wall (left
			// or right, else front), takes that facing, and rotates to it with a 5 degree pitch at
			// iTween speed 65.
			if(product.Info.Placement == ProductInfo.ProductPlacement.Left) {
				newCamPos = Singleton<RoomResize>.Instance.LeftViewCamTransform.position;
				newCamPos.z = product.transform.position.z;
				Singleton<RoomResize>.Instance.CameraFacing = RoomResize.CamFacing.Left;
				iTween.RotateTo(
					m_MainCamera.gameObject, iTween.Hash(
						"rotation", new Vector3(5f, -90f, 0f),
						"speed", 65f,
						"easetype", iTween.EaseType.easeOutQuad));
			} else {
				newCamPos = Singleton<RoomResize>.Instance.FrontViewCamTrans.position;
				newCamPos.x = product.transform.position.x;
				Singleton<RoomResize>.Instance.CameraFacing = RoomResize.CamFacing.Front;
				iTween.RotateTo(
					m_MainCamera.gameObject, iTween.Hash(
						"rotation", new Vector3(5f, 0f, 0f),
						"speed", 65f,
						"easetype", iTween.EaseType.easeOutQuad));
			}
		} else if(Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.RightCorner) {
			if(product.Info.Placement == ProductInfo.ProductPlacement.Right) {
				newCamPos = Singleton<RoomResize>.Instance.RightViewCamTrans.position;
				newCamPos.z = product.transform.position.z;
				Singleton<RoomResize>.Instance.CameraFacing = RoomResize.CamFacing.Right;
				iTween.RotateTo(
					m_MainCamera.gameObject, iTween.Hash(
						"rotation", new Vector3(5f, 90f, 0f),
						"speed", 65f,
						"easetype", iTween.EaseType.easeOutQuad));

			} else {
				newCamPos = Singleton<RoomResize>.Instance.FrontViewCamTrans.position;
				newCamPos.x = product.transform.position.x;
				Singleton<RoomResize>.Instance.CameraFacing = RoomResize.CamFacing.Front;
				iTween.RotateTo(
					m_MainCamera.gameObject, iTween.Hash(
						"rotation", new Vector3(5f, 0f, 0f),
						"speed", 65f,
						"easetype", iTween.EaseType.easeOutQuad));
			}
		}

		// The move runs in world space over one second. Only x or z is replaced, unless a corner
		// preset supplies the whole position.
		iTween.MoveTo(
			m_MainCamera.gameObject, iTween.Hash(
				"position", newCamPos,
				"islocal", false,
				"time", 1f,
				"easetype", iTween.EaseType.easeOutQuad));
	}

	/// <summary>
	/// Grouping follows the current culture's group sizes rather than the comma positions in the
	/// pattern, and a zero total prints only the prefix because # placeholders drop zero digits.
	/// </summary>
	public void UpdatePrice() {
		m_FinalPrice.text = string.Format("Rs. {0:##,##,###}", Singleton<UsPriceCalculator>.Instance.TotalPrice);
	}

	/// <summary>
	/// Both finish-2 buttons follow one FinishManager check, whichever panel is currently open.
	/// </summary>
	public void UpdateFinish2UI ()
	{
		m_BookshelfFinish2Btn.SetActive (Singleton<FinishManager>.Instance.RequireFinish2UI ());
		m_GenericSplitUIFinish2Btn.SetActive (Singleton<FinishManager>.Instance.RequireFinish2UI());
	}

	/// <summary>
	/// Fades the wardrobe main, wardrobe interiors and kids main panels through CanvasGroup alpha
	/// and interactable. The panels stay active, and blocksRaycasts is not changed.
	/// </summary>
	public void HideInteriorsPanel (bool hide)
	{
		m_WardrobeMainPanel.GetComponent<CanvasGroup>().alpha = hide ? 0f : 1f;
		m_WardrobeMainPanel.GetComponent<CanvasGroup>().interactable = !hide;
		m_WardrobeInteriorsPanel.GetComponent<CanvasGroup>().alpha = hide ? 0f : 1f;
		m_WardrobeInteriorsPanel.GetComponent<CanvasGroup>().interactable = !hide;
		
		m_KidsWardrobeMainPanel.GetComponent<CanvasGroup>().alpha = hide ? 0f : 1f;
		m_KidsWardrobeMainPanel.GetComponent<CanvasGroup>().interactable = !hide;
	}

	// Uni webview
	public void CloseUniWebView() {
		Singleton<OrderPlacingManager>.Instance.HideUniWebView ();
	}

	/// <summary>
	/// The cart is cleared only after the user confirms.
	/// </summary>
	public void ClearCookiesBtnTapped ()
	{
		Debug.Log("Clear cookies button tapped");

		Singleton<DlgManager>.Instance.ShowConfirmDialog ("Confirm", "Clear all items in the cart?", "Yes", "no", () => {
			Singleton<OrderPlacingManager>.Instance.ClearCookies ();
		});
	}

	public void NewRoomButtonTapped ()
	{
		Debug.Log ("New room button tapped");
		Singleton<OrderPlacingManager>.Instance.NewRoomButtonTapped ();
	}

	public void UpdateNewRoomLabel() {
		m_RoomNumberText.text = Singleton<OrderPlacingManager>.Instance.RoomName;
	}

}
