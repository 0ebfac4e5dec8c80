/*
 * Holds the one selected module and switches the scene and UI to match it. Assigning
 * CurSelectedModule first moves the previous module back to the Default layer and marks every
 * module from ConfigurationManager as selected or overlaid. A non-null module then gets the module
 * UI: dimensions, resize and global UI are hidden, the module is highlighted, the close button is
 * placed at its corner, and price and options are updated. Assigning null clears the interior
 * options and restores the global UI. Start, OnConfigChanged and SaveGameManager's snapshot
 * routine all clear the selection by assigning null.
 */
using UnityEngine;

public class SelectionManager : Singleton<SelectionManager>
{
    [SerializeField]
    protected GameObject m_ModuleSpecificUI;

    [SerializeField]
    protected Transform m_CloseUI;

    [SerializeField]
    protected Transform m_BG;

    [SerializeField]
    protected Transform m_SideUI;

    [SerializeField]
    protected Transform m_BottomUI;

    [SerializeField]
    protected GameObject m_PriceObj;

    [SerializeField]
    protected GameObject m_InteriorsPanel;

    [SerializeField]
    protected Transform m_CameraTransform;
    protected ModuleBehaviour _curSelectedModule;
    public ModuleBehaviour CurSelectedModule
    {
        get
        {
            return _curSelectedModule;
        }

        set
        {
            // The old module is reset before the field changes, so only the newly selected module
            // ends up on the Highlight layer.
            if (_curSelectedModule != null)
            {
                SetLayerRecursively(_curSelectedModule.gameObject, "Default");
            }

            _curSelectedModule = value;
            ModuleBehaviour[] allModule = Singleton<ConfigurationManager>.Instance.GetModuleList();
            foreach (ModuleBehaviour module in allModule)
            {
                // A module is marked selected only when it is the current one, and overlaid only
                // when some other module is selected; with null, no module gets either.
                module.Selected = _curSelectedModule == module;
                module.EnableOverlay(_curSelectedModule != null && _curSelectedModule != module);
            }

            m_OverlayMesh.enabled = _curSelectedModule != null;

            // Runs after the flags above are set, so interaction reflects the new selection.
            Singleton<ConfigurationManager>.Instance.UpdateInteraction();

            if (_curSelectedModule != null)
            {
                Singleton<ConfigurationManager>.Instance.CloseOtherDoors(_curSelectedModule);

                Singleton<MeasurementManager>.Instance.ShowDims(false);
                Singleton<ResizeRoom>.Instance.Resize(false);
                Singleton<GuiInteractionManager>.Instance.EnableGlobalUI(false);
                SetLayerRecursively(_curSelectedModule.gameObject, "Highlight");

                m_ModuleSpecificUI.SetActive(true);

                m_CloseUI.gameObject.SetActive(true);
                m_PriceObj.gameObject.SetActive(true);

                // The button starts at the overlay's centre and moves to the module's upper corner
                // by half the collider size; a front module 2 wide and 1 high shifts it by 1 on x
                // and 0.5 on y.
                Vector3 closeUIPos = _curSelectedModule.Overlay.position;
                Vector3 moduleSize = _curSelectedModule.GetComponent<BoxCollider>().size;

                if (_curSelectedModule.Side == ConfigurationManager.c_FRONT_SIDE)
                {
                    m_CloseUI.localEulerAngles = Vector3.zero;
                    closeUIPos.x += moduleSize.x / 2f;
                    closeUIPos.y += moduleSize.y / 2f;
                }
                else
                {
                    // Modules on any other side turn the button 90 degrees about y and shift it
                    // along z instead of x.
                    m_CloseUI.localEulerAngles = new Vector3(0, 90, 0);
                    closeUIPos.y += moduleSize.y / 2f;
                    closeUIPos.z -= moduleSize.z / 2f;
                }

                m_CloseUI.position = closeUIPos;
                m_BG.gameObject.SetActive(true);

                Singleton<PriceCalculator>.Instance.UpdatePrice();

                Singleton<GuiInteractionManager>.Instance.CreateOptionsList(_curSelectedModule);

                Singleton<GuiInteractionManager>.Instance.SlidingOptionSetActive(_curSelectedModule.DoubleDoor);
            }
            else
            {
                Singleton<GuiInteractionManager>.Instance.ClearInteriorOptions();

                m_ModuleSpecificUI.SetActive(false);
                m_CloseUI.gameObject.SetActive(false);
                m_PriceObj.gameObject.SetActive(false);
                Singleton<GuiInteractionManager>.Instance.EnableGlobalUI(true);
            }
        }
    }

    void SetLayerRecursively(GameObject obj, string newLayer)
    {
        if (null == obj)
        {
            return;
        }

        // The layer is looked up by name, so "Default" and "Highlight" must exist as project
        // layers; the same layer is then applied to each descendant.
        obj.layer = LayerMask.NameToLayer(newLayer);

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }

            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    [SerializeField]
    protected MeshRenderer m_OverlayMesh;

    // Use this for initialization
    void Start()
    {
        CurSelectedModule = null;
    }

    public void InteriorsTapped()
    {
        Debug.Log("Interiors tapped");

        // A module must be selected here; with none, this call throws.
        Singleton<SelectionManager>.Instance.CurSelectedModule.OpenDoor();
    }

    public void InteriorsCloseTapped()
    {
    }

    public void OnConfigChanged(ModuleBehaviour mod)
    {
        CurSelectedModule = null;
    }

    public void DoorTypeTapped(bool slide)
    {
        // As with InteriorsTapped, a module must be selected before this is called.
        Singleton<SelectionManager>.Instance.CurSelectedModule.Slide = slide;
    }
}
