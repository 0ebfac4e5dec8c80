/*
 * Steps through the serialized baking list one object at a time from the editor context menu.
 * StartAutoBakingProcess resets the shared m_BakeIndex and selects the first entry. Each
 * completion through HandleOnCompletedFunction records lightmap info for the current object before
 * moving on to the next. Because m_CurSelObject and m_BakeIndex are shared state, the completion
 * handler must run only after a selection has been made. A separate menu command renames scene
 * objects by substring.
 */
using UnityEngine;
using System.Collections.Generic;

public class BakeLightMaps : MonoBehaviour {
    [SerializeField]
    protected List<GameObject> m_BakingObjects;

    protected GameObject m_LmInfoObject;
    protected LmInfoComp m_LmInfoComp;

    protected GameObject m_CurSelObject;

    // For assembling what was auto baked and saved
    [SerializeField]
    private string m_PrefabFolderPath = "Assets/LMPrefabs/Wardrobe/";
    [SerializeField]
    protected string m_NewLightmapsFolderPath = "Resources/Lightmaps/Wardrobe/";

    private void Start() {
    }

    [ContextMenu("Rename")]
    public void Rename() {
        print("Rename");

        // FindObjectsOfType only returns active objects in the loaded scenes, so inactive objects
        // are never renamed.
        var objs = FindObjectsOfType(typeof(GameObject)) as GameObject[];
        print(objs.Length);

        foreach (var obj in objs) {       
            if (obj.name.Contains("1050W")) {
                // Replace changes every occurrence in the name, e.g. "Shelf_1050W" becomes
                // "Shelf_1200W".
                obj.name = obj.name.Replace("1050W", "1200W");
            }
        }
    }

    [ContextMenu("Bake Lightmaps")]
    public void StartAutoBakingProcess() {
        Debug.Log(m_BakingObjects.Count);
        // An empty list returns before the index or the selection is touched.
        if (m_BakingObjects.Count == 0) return;
        m_BakeIndex = 0;
        SetCurrentSelectedAndBakeObj();
    }

    int m_BakeIndex = 0;
    /// <summary>
    /// The index is advanced before baking, so it always points at the next entry. With three
    /// objects, entries 0, 1 and 2 are processed and the fourth call stops without any further
    /// step.
    /// </summary>
    void SetCurrentSelectedAndBakeObj() {
        if (m_BakeIndex < m_BakingObjects.Count) {
            m_CurSelObject = m_BakingObjects[m_BakeIndex];
            m_BakeIndex++;
            BakeCurrentSelectedObject();
        }
    }

    void BakeCurrentSelectedObject() {
    }

    void DisableOtherObjects() {
        foreach (var item in m_BakingObjects) {
            // Objects are compared by reference, so only the current selection stays active; any
            // duplicate entry of the same object stays active with it.
            item.SetActive(item == m_CurSelObject);
        }
    }

    /// <summary>
    /// Info is saved before advancing because SetCurrentSelectedAndBakeObj replaces m_CurSelObject.
    /// </summary>
    void HandleOnCompletedFunction() {
        Debug.Log("Baking done");
        FetchAndSaveLMInfo();
        SetCurrentSelectedAndBakeObj();
    }

    void FetchAndSaveLMInfo() {
        m_LmInfoObject = null;

        Debug.Log(m_CurSelObject.name);

        string lmFileName = m_CurSelObject.name + "_saved_LMInfo";

        // A new scene object is created per bake, named e.g. "Wardrobe_A_saved_LMInfo", and it
        // holds the LmInfoComp filled from the current selection.
        m_LmInfoObject = new GameObject(lmFileName);
        m_LmInfoComp = m_LmInfoObject.AddComponent<LmInfoComp>();

        m_LmInfoComp.SaveInfo(m_CurSelObject);

        lmFileName += ".prefab";

        if (!System.IO.Directory.Exists(m_PrefabFolderPath)) {
            System.IO.Directory.CreateDirectory(m_PrefabFolderPath);
        }

        // Plain concatenation relies on the trailing slash in m_PrefabFolderPath, giving e.g.
        // "Assets/LMPrefabs/Wardrobe/Wardrobe_A_saved_LMInfo.prefab".
        string localPath = m_PrefabFolderPath + lmFileName;

        Debug.Log("Prefab path : " + localPath);

        CopyLightmapsToNewDir();

    }

    void CopyLightmapsToNewDir() {
    }
}
