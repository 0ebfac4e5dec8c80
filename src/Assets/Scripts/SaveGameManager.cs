/*
 * Saves and restores room configurations as JSON text files with PNG snapshots in the app's
 * persistent data folder. SaveGame collects, from ConfigurationManager and the floor, wall, finish
 * and resize singletons, the module IDs for each wall and row, the material and finish indices and
 * the room width, and writes them to a .txt file named from the current time. A coroutine then
 * clears the selection and takes a screenshot, which SaveSnap stores under the same name. LoadGame
 * fills the load panel with one LoadElementUI per save; a tapped entry calls LoadTapped, which
 * reads the file into _curJsonTxt and starts LoadModulesStaggered to rebuild the scene step by
 * step. DelBtnTapped removes both files and then refreshes or hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using LitJson;

public class SaveGameManager : Singleton<SaveGameManager>
{
    /// <summary>
    /// LitJson's JsonMapper writes and reads this through its public fields; each list holds module
    /// Info.Id strings in ascending local x order.
    /// </summary>
    [System.Serializable]
    protected struct SaveInfo
    {
        public string[] FrontBottomModuleIdList;
        public string[] FrontTopModuleIdList;

        public string[] RightBottomModuleIdList;
        public string[] RightTopModuleIdList;

        public int FinishIndex;
        public int FloorMatIndex;
        public int WallMatIndex;

        /// <summary>
        /// Written after multiplying by ResizeRoom.FeetConverter; on load the stored value is
        /// assigned directly to NewWidth.
        /// </summary>
        public float RoomWidth;
    }

    protected const string _SAVE_FOLDER = "savegames";

    [SerializeField]
    protected GameObject m_LoadElementUIPrefab;

    [SerializeField]
    protected GameObject m_LoadGamePanel;

    protected string _saveGameFolder = string.Empty;
    /// <summary>
    /// Built on first use from Application.persistentDataPath and then cached; every text, snapshot
    /// and delete path is formed from it.
    /// </summary>
    protected string SaveGameFolder
    {
        get
        {
            if (string.IsNullOrEmpty(_saveGameFolder))
            {
                _saveGameFolder = Application.persistentDataPath + "/" + _SAVE_FOLDER;
            }

            return _saveGameFolder;
        }
    }

    /// <summary>
    /// Holds the JSON of the last save or of the file picked in LoadTapped; LoadModulesStaggered
    /// parses whatever this holds when it runs.
    /// </summary>
    protected string _curJsonTxt = null;

    // Use this for initialization
    void Start()
    {
        // The panel starts hidden; LoadGame shows it only when at least one save exists.
        m_LoadGamePanel.SetActive(false);
    }

    [ContextMenu("Test Save")]
    public void SaveGame()
    {
        var allModulesOnFrontFacingWall_top = Singleton<ConfigurationManager>.Instance.GetModuleList("Top", "Front");
        var allModulesOnFrontFacingWall_bottom = Singleton<ConfigurationManager>.Instance.GetModuleList("Bottom", "Front");

        var allModulesOnRightFacingWall_top = Singleton<ConfigurationManager>.Instance.GetModuleList("Top", "Right");
        var allModulesOnRightFacingWall_bottom = Singleton<ConfigurationManager>.Instance.GetModuleList("Bottom", "Right");

        //sort them
        Array.Sort(allModulesOnFrontFacingWall_top, delegate (ModuleBehaviour x, ModuleBehaviour y) { return x.transform.localPosition.x.CompareTo(y.transform.localPosition.x); });
        Array.Sort(allModulesOnFrontFacingWall_bottom, delegate (ModuleBehaviour x, ModuleBehaviour y) { return x.transform.localPosition.x.CompareTo(y.transform.localPosition.x); });
        Array.Sort(allModulesOnRightFacingWall_top, delegate (ModuleBehaviour x, ModuleBehaviour y) { return x.transform.localPosition.x.CompareTo(y.transform.localPosition.x); });
        Array.Sort(allModulesOnRightFacingWall_bottom, delegate (ModuleBehaviour x, ModuleBehaviour y) { return x.transform.localPosition.x.CompareTo(y.transform.localPosition.x); });

        SaveInfo curInfo = new SaveInfo();
        curInfo.FrontBottomModuleIdList = Array.ConvertAll<ModuleBehaviour, string>(allModulesOnFrontFacingWall_bottom, x => x.Info.Id);
        curInfo.FrontTopModuleIdList = Array.ConvertAll<ModuleBehaviour, string>(allModulesOnFrontFacingWall_top, x => x.Info.Id);
        curInfo.RightBottomModuleIdList = Array.ConvertAll<ModuleBehaviour, string>(allModulesOnRightFacingWall_bottom, x => x.Info.Id);
        curInfo.RightTopModuleIdList = Array.ConvertAll<ModuleBehaviour, string>(allModulesOnRightFacingWall_top, x => x.Info.Id);

        curInfo.FinishIndex = Singleton<FinishesManager>.Instance.CurrentFinishIndex;
        curInfo.FloorMatIndex = Singleton<FloorManager>.Instance.CurrentMatIndex;
        curInfo.WallMatIndex = Singleton<WallManager>.Instance.CurrentMatIndex;

        curInfo.RoomWidth = Singleton<ResizeRoom>.Instance.RoomWidth * Singleton<ResizeRoom>.Instance.FeetConverter;
        Debug.Log("saved room width: " + curInfo.RoomWidth);

        string jsonTxt = JsonMapper.ToJson(curInfo);
        Debug.Log("json out: \n" + jsonTxt);

        _curJsonTxt = jsonTxt;

        // The folder is created on the first save if it doesn't exist yet.
        if (!Directory.Exists(SaveGameFolder))
        {
            Directory.CreateDirectory(SaveGameFolder);
        }

        // The name is the current local time down to the second, so two saves in the same second
        // share a name and the later one overwrites the text file.
        fileName = System.DateTime.Now.ToString("ddd,d-MMM-yy,h.mm.sstt");
        Debug.Log("fileName: " + fileName);
        File.WriteAllText(SaveGameFolder + "/" + fileName + ".txt", jsonTxt);

        // The screenshot is taken after the text file is written, and SaveSnap builds its path
        // from fileName, so fileName must still hold this save's name when the snapshot arrives.
        StartCoroutine(SnapSave_Routine());
    }

    private IEnumerator SnapSave_Routine()
    {
        //deselect all modules
        Singleton<SelectionManager>.Instance.CurSelectedModule = null;

        //wait till all 3d stuffs are reset
        yield return new WaitForSeconds(0.5f);

        // TakeSnap receives SaveSnap as a callback and passes it the captured texture.
        Singleton<ScreenShotManager>.Instance.TakeSnap(SaveSnap);
    }

    private string fileName;
    public void SaveSnap(Texture2D tex)
    {

        // The PNG uses the same base name as the .txt file, which is how LoadGame and DelBtnTapped
        // find it.
        File.WriteAllBytes(SaveGameFolder + "/" + fileName + ".png", tex.EncodeToPNG());

        Singleton<DialogManager>.Instance.ShowMessage("Info", "Config saved as " + fileName);
    }

    [ContextMenu("Test Load")]
    public void LoadGame()
    {
        // A missing folder and an empty folder both lead to the same "No Saved config found."
        // message.
        if (Directory.Exists(SaveGameFolder))
        {
            var saves = Directory.GetFiles(SaveGameFolder, "*.txt");
            if (saves.Length > 0)
            {
                m_LoadGamePanel.SetActive(true);

                //populate load game grid view with all available saves
                foreach (Transform obj in m_LoadElementUIPrefab.transform.parent)
                {
                    // The template element sits in the grid itself and is kept as the source for
                    // clones; every other child left from an earlier listing is destroyed.
                    if (obj.gameObject != m_LoadElementUIPrefab)
                    {
                        Destroy(obj.gameObject);
                    }
                }

                // x and y are swapped in the comparison, so saves with a later LastWriteTime sort
                // first and the newest save is listed first.
                Array.Sort(saves, delegate (string x, string y) { return new FileInfo(y).LastWriteTime.CompareTo(new FileInfo(x).LastWriteTime); });
                foreach (string save in saves)
                {
                    Debug.Log("saved file: " + save);

                    FileInfo info = new FileInfo(save);

                    GameObject newElem = Instantiate(m_LoadElementUIPrefab);
                    // The clone is parented under the template's parent so it joins the same grid,
                    // and its scale is reset to one after reparenting.
                    newElem.transform.SetParent(m_LoadElementUIPrefab.transform.parent);
                    newElem.transform.localScale = Vector3.one;

                    newElem.SetActive(true);

                    LoadElementUI elemUI = newElem.GetComponent<LoadElementUI>();
                    // Strips the extension, so "name.txt" becomes "name", the key that LoadTapped
                    // and DelBtnTapped turn back into paths.
                    string saveName = info.Name.Substring(0, info.Name.LastIndexOf(info.Extension));
                    elemUI.LoadName = saveName;

                    string snapshot = SaveGameFolder + "/" + saveName + ".png";
                    if (File.Exists(snapshot))
                    {
                        // LoadImage resizes the texture to the PNG's dimensions, so 320 by 240 is
                        // only the starting allocation.
                        Texture2D loaded = new Texture2D(320, 240, TextureFormat.RGB24, false, false);
                        loaded.LoadImage(File.ReadAllBytes(snapshot));
                        elemUI.Thumbnail = loaded;
                    }
                }
            }
            else
            {
                Singleton<DialogManager>.Instance.ShowMessage("Info", "No Saved config found.");
            }
        }
        else
        {
            Singleton<DialogManager>.Instance.ShowMessage("Info", "No Saved config found.");
        }
    }

    /// <summary>
    /// Rebuilds a saved configuration over several frames. Existing modules are destroyed first;
    /// after a short wait, the room size, floor, wall and finish are restored. Modules are then
    /// created in bottom and top pairs, with a 0.15 s pause between passes.
    /// </summary>
    private IEnumerator LoadModulesStaggered()
    {
        Singleton<ModuleManager>.Instance.DestroyAllModules();

        // Gives the destroyed modules a moment to disappear before any new ones are created.
        yield return new WaitForSeconds(0.1f);

        var jsonData = JsonMapper.ToObject<SaveInfo>(_curJsonTxt);

        // A width of zero or less, such as a save without this field, leaves the room size
        // unchanged.
        if (jsonData.RoomWidth > 0)
        {
            Debug.Log("loaded room width: " + jsonData.RoomWidth);
            Singleton<ResizeRoom>.Instance.NewWidth = jsonData.RoomWidth;
            Singleton<ResizeRoom>.Instance.NewLength = 15;
            Singleton<ResizeRoom>.Instance.UpdateSize();
        }

        Singleton<FloorManager>.Instance.SetFloorMat(jsonData.FloorMatIndex);
        Singleton<WallManager>.Instance.SetWallMat(jsonData.WallMatIndex);

        Singleton<GuiInteractionManager>.Instance.FinishTapped(jsonData.FinishIndex);

        //add all the modules on the front wall facing the camera
        var moduleCntr = 0;
        // When the camera is on the side view and the front wall has modules, ChangeToSideView is
        // called before any front modules are created.
        if (Singleton<GuiInteractionManager>.Instance.CamOnSideView)
        {
            if (jsonData.FrontTopModuleIdList.Length > 0 || jsonData.FrontBottomModuleIdList.Length > 0)
            {
                Singleton<GuiInteractionManager>.Instance.ChangeToSideView();
            }
        }
        // Each pass creates at most one bottom and one top module at index moduleCntr and then
        // waits. With 3 bottom IDs and 1 top ID, the passes create 2, 1, 1 and then none, and that
        // fourth pass breaks.
        while (true)
        {
            bool foundModule = false;
            if (jsonData.FrontBottomModuleIdList.Length > moduleCntr)
            {
                Singleton<ModuleManager>.Instance.CreateModule(jsonData.FrontBottomModuleIdList[moduleCntr]);
                foundModule = true;
            }

            if (jsonData.FrontTopModuleIdList.Length > moduleCntr)
            {
                Singleton<ModuleManager>.Instance.CreateModule(jsonData.FrontTopModuleIdList[moduleCntr]);
                foundModule = true;
            }

            yield return new WaitForSeconds(0.15f);

            if (foundModule)
            {
                moduleCntr++;
            }
            else
            {
                break;
            }
        }

        //add all the modules on the side wall facing the camera
        if (jsonData.RightTopModuleIdList.Length > 0 || jsonData.RightBottomModuleIdList.Length > 0)
        {
            if (!Singleton<GuiInteractionManager>.Instance.CamOnSideView)
            {
                Singleton<GuiInteractionManager>.Instance.ChangeToSideView();
            }

            moduleCntr = 0;
            while (true)
            {
                bool foundModule = false;
                if (jsonData.RightBottomModuleIdList.Length > moduleCntr)
                {
                    Singleton<ModuleManager>.Instance.CreateModule(jsonData.RightBottomModuleIdList[moduleCntr]);
                    foundModule = true;
                }

                if (jsonData.RightTopModuleIdList.Length > moduleCntr)
                {
                    Singleton<ModuleManager>.Instance.CreateModule(jsonData.RightTopModuleIdList[moduleCntr]);
                    foundModule = true;
                }

                yield return new WaitForSeconds(0.15f);

                if (foundModule)
                {
                    moduleCntr++;
                }
                else
                {
                    break;
                }
            }
        }
    }

    [ContextMenu("Clear Saves")]
    public void ClearAll()
    {
        // Removes the whole save folder, with every text file and snapshot in it.
        if (Directory.Exists(SaveGameFolder))
            Directory.Delete(SaveGameFolder, true);
    }

    public void LoadTapped(string saveName)
    {
        // The panel is hidden before loading, whether or not the file exists.
        m_LoadGamePanel.SetActive(false);

        // saveName is the label text from LoadElementUI, turned back into the text file's path.
        string file = SaveGameFolder + "/" + saveName + ".txt";
        if (File.Exists(file))
        {
            _curJsonTxt = File.ReadAllText(file);

            StartCoroutine(LoadModulesStaggered());
        }
        else
        {
            Singleton<DialogManager>.Instance.ShowMessage("Info", "Something went wrong while loading the saved config");
        }
    }

    public void DelBtnTapped(string saveName)
    {
        string file = SaveGameFolder + "/" + saveName + ".txt";
        string snapshot = SaveGameFolder + "/" + saveName + ".png";
        if (File.Exists(file))
        {
            File.Delete(file);
            // File.Delete does not throw for a missing file, so a save without a PNG is removed
            // the same way.
            File.Delete(snapshot);

            // If any saves remain, LoadGame rebuilds the whole list; otherwise the now empty panel
            // is hidden.
            var saves = Directory.GetFiles(SaveGameFolder, "*.txt");
            if (saves.Length > 0)
            {
                LoadGame();
            }
            else
            {
                m_LoadGamePanel.SetActive(false);
            }
        }
        else
        {
            Singleton<DialogManager>.Instance.ShowMessage("Info", "Something went wrong while loading the saved config");
        }
    }
}
