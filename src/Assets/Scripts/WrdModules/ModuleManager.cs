/*
 * Creates and destroys wardrobe modules. Awake builds a catalogue of module data keyed by id from
 * the ModuleInfoComp children of one parent. CreateModule checks the room left and whether
 * ConfigurationManager accepts the module, picks a prefab by the current side and the top or
 * bottom position, then sets the module's info, model, finish and collider. Changing CurHeight
 * rebuilds every module: it records each module's info, side and interior, destroys them all and
 * recreates them in order after a short wait.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ModuleManager : Singleton<ModuleManager>
{
    [SerializeField]
    protected GameObject m_ModulePrefabFrontBottom;
    [SerializeField]
    protected GameObject m_ModulePrefabFrontTop;
    [SerializeField]
    protected GameObject m_ModulePrefabRightBottom;
    [SerializeField]
    protected GameObject m_ModulePrefabRightTop;
    [SerializeField]
    protected GameObject m_DefaultModulesListParent;
    [SerializeField]
    protected ModuleTypeInfo[] m_ModuleTypeList;
    /// <summary>
    /// Catalogue entries are the same ModuleInfo objects held by the ModuleInfoComp components, and
    /// each created module shares its entry.
    /// </summary>
    protected Dictionary<string, ModuleInfo> _modulesList;
    protected float _curHeight;
    protected float _loftHeight;
    protected float _hasLoft;
    protected ModuleInfo.SideType _currentSide;

    #region "Properties"
    public ModuleInfo.SideType CurrentSide
    {
        get
        {
            return _currentSide;
        }
        set
        {
            _currentSide = value;
        }
    }

    public float CurHeight
    {
        get
        {
            return _curHeight;
        }
        set
        {
            // Only a real change triggers the rebuild; setting the same height does nothing.
            if (_curHeight != value)
            {
                _curHeight = value;

                ModuleBehaviour[] moduleList = Singleton<ConfigurationManager>.Instance.GetModuleList();


                ModuleInfo[] modInfoList = new ModuleInfo[moduleList.Length];
                ModuleInfo.SideType[] sideList = new ModuleInfo.SideType[moduleList.Length];
                int[] interiorList = new int[moduleList.Length];
                for (int i= 0; i < moduleList.Length; i++ )
                {
                    modInfoList[i] = moduleList[i].Info;
                    sideList[i] = moduleList[i].Side;
                    interiorList[i] = moduleList[i].InteriorIndex;
                    // The data are copied out before DestroyModule removes each module.
                    DestroyModule(moduleList[i]);
                }

                // Recreation runs as a coroutine so it can wait for the destroyed modules to go.
                StartCoroutine(CreateModules(modInfoList, sideList, interiorList));
            }

        }
    }

    public float LoftHeight
    {
        get
        {
            return _loftHeight;
        }
    }
    #endregion

    #region "Internal"

    IEnumerator CreateModules(ModuleInfo[] modInfoList, ModuleInfo.SideType[] sideList, int[] interiorList)
    {
        // The 0.2-second wait lets the destroyed modules finish OnDestroy, which deregisters them,
        // before new ones are created.
        yield return new WaitForSeconds(0.2f);
        ModuleInfo.SideType curSide = _currentSide;
        for (int i = 0; i < modInfoList.Length; i++)
        {
            // CreateModule picks its prefab and side from _currentSide, so it is set to each saved
            // side in turn and the user's side is restored afterwards.
            _currentSide = sideList[i];
            // A module that CreateModule refuses, e.g. because of the room check, is left out, and
            // its interior index is not applied.
            if (CreateModule(modInfoList[i].Id))
                LastCreatedModule.InteriorIndex = interiorList[i];
        }
        _currentSide = curSide;
        Singleton<PriceCalculator>.Instance.UpdatePrice();
    }

    #endregion

    void Awake()
    {
        // The starting height is the first type entry's height, so m_ModuleTypeList must not be
        // empty.
        _curHeight = m_ModuleTypeList[0].Height;
        _modulesList = new Dictionary<string, ModuleInfo>();
        ModuleInfoComp[] comps = m_DefaultModulesListParent.GetComponentsInChildren<ModuleInfoComp>();

        foreach (var comp in comps)
        {
            ModuleInfo info = comp.ModInfo;
            // Dictionary.Add throws if two ModuleInfoComp share an id.
            _modulesList.Add(info.Id, info);
            Debug.Log("Module ID " + info.Id + " and door type " + info.Door + " added to the list");
        }
    }

    public ModuleTypeInfo GetModuleTypeInfo(ModuleInfo modInfo)
    {
        // Matches on id and yields the default ModuleTypeInfo when no entry has it.
        ModuleTypeInfo moduleTypeInfo = System.Array.Find(m_ModuleTypeList, (x) => x.ModuleID == modInfo.Id);

        return moduleTypeInfo;
    }

    public bool CreateModule(string Id)
    {
        // && binds tighter than ||, so a 4ft module is refused once the x dimension reaches 3.7
        // and a 2ft module once it reaches 4.3; e.g. at 4.0 only a 2ft module can still be added.
        if (Singleton<MeasurementManager>.Instance.Dimensions.x >= 3.7 && Id == "4ft" || Singleton<MeasurementManager>.Instance.Dimensions.x >= 4.3 && Id == "2ft")
        {
            Debug.Log("Sorry, No room for new modules." + Singleton<MeasurementManager>.Instance.Dimensions +" .... "+ Id);     
            return false;
        }


        Debug.Log("Creating module with id: " + Id);
        ModuleInfo modInfo;
        // An unknown id leaves modInfo null, which is then reported and refused.
        _modulesList.TryGetValue(Id, out modInfo);

        if (modInfo == null)
        {
            Debug.LogWarning("Not found module with id " + Id);
            return false;
        }

        if (!Singleton<ConfigurationManager>.Instance.IsNewModuleSupported(modInfo))
        {
            return false;
        }

        // Instantiate the module at the center
        GameObject prefab;
        // Any side other than Front, including Back and Left, uses the right-hand prefabs and is
        // marked Right below.
        if (Singleton<ModuleManager>.Instance.CurrentSide == ModuleInfo.SideType.Front)
        {
            prefab = (modInfo.Pos == ModuleInfo.PosType.Bottom) ? m_ModulePrefabFrontBottom : m_ModulePrefabFrontTop;
        }
        else
        {
            prefab = (modInfo.Pos == ModuleInfo.PosType.Bottom) ? m_ModulePrefabRightBottom : m_ModulePrefabRightTop;
        }


        GameObject obj = Instantiate(prefab);
        obj.SetActive(true);
        // The copy goes next to the prefab, under the same container, keeping its local layout.
        obj.transform.SetParent(prefab.transform.parent, false);
        obj.name = prefab.name; // Renaming to remove the unwanted "(Clone)" text.
        ModuleBehaviour module = obj.GetComponent<ModuleBehaviour>();
        // The module is handed to the ModuleParent three levels up before its data are set.
        obj.transform.parent.parent.parent.GetComponent<ModuleParent>().AddModule(module);
        module.Info = modInfo;
        if (Singleton<ModuleManager>.Instance.CurrentSide == ModuleInfo.SideType.Front)
        {
            module.Side = ModuleInfo.SideType.Front;
        }
        else
        {
            module.Side = ModuleInfo.SideType.Right;
        }

        ModuleTypeInfo typeInfo = GetModuleTypeInfo(modInfo);
        // DoubleDoor is set only when the type's width is within 0.001 of 1.2192.
        module.DoubleDoor = Mathf.Abs(typeInfo.Width - 1.2192f) < 0.001f ? true : false;
        // The model must be set before Finish, which recolours the materials the model supplies.
        module.ModelObj = typeInfo.ModelObj;
        module.Finish = FinishesManager.Instance.CurrentFinish;
        
        // The collider is refitted to the new model before the overall dimensions are recomputed.
        module.UpdateCollider();
        MeasurementManager.Instance.ComputeDimensions();
       
        GuiInteractionManager.Instance.ShowViewButton(true);

        LastCreatedModule = module;

        return true;
    }

    public ModuleBehaviour LastCreatedModule { get; protected set; }

  

    public void DestroyModule(ModuleBehaviour module)
    {
        // Clears the selection every time, even if a different module was selected.
        module.transform.parent.parent.parent.GetComponent<ModuleParent>().RemoveModule(module);

        Destroy(module.gameObject);
        SelectionManager.Instance.CurSelectedModule = null;
    }

    public void DestroyAllModules()
    {
        ModuleBehaviour[] moduleList = Singleton<ConfigurationManager>.Instance.GetModuleList();

        for (int i = 0; i < moduleList.Length; i++)
        {
            DestroyModule(moduleList[i]);
        }

        // After everything is removed, the dimension display is hidden.
        MeasurementManager.Instance.ShowDims(false);
    }

    #region "Modelling"
    public void SetModuleInterior(int interiorId)
    {
        // Works on the selected module; the type info found here is only used for the log line.
        ModuleBehaviour module = Singleton<SelectionManager>.Instance.CurSelectedModule;
        ModuleTypeInfo typeInfo = GetModuleTypeInfo(module.Info);

        module.InteriorIndex = interiorId;

        Debug.Log(typeInfo.Width + "...." + typeInfo.Height);
        Singleton<PriceCalculator>.Instance.UpdatePrice();
    }
    #endregion
    public ModuleInfo GetModInfo(string id)
    {
        // Unlike CreateModule, an unknown id here throws KeyNotFoundException instead of
        // returning.
        return _modulesList[id];
    }
}
