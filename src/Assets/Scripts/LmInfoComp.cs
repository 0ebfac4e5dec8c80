using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saved lightmap info of a model: for each renderer below the object (by its path in the hierarchy), the lightmap
/// it was baked into and where on it. Apply puts it back, with the lightmap index moved by LmIndexOffset, the slot
/// that LightmapsManager gave the model's lightmap at runtime; a renderer baked without a lightmap (-1) keeps none.
/// </summary>
public class LmInfoComp : MonoBehaviour
{
    [System.Serializable]
    public class SavedLmInfo
    {
        public string NameInHierarchy;
        public int LightmapIndex;
        public Vector4 LightmapScaleOffset;
    }

    [SerializeField]
    protected List<SavedLmInfo> m_SavedLmInfoList = new List<SavedLmInfo>();
    [SerializeField]
    protected int m_LmIndexOffset;

    public List<SavedLmInfo> SavedLmInfoList { get { return m_SavedLmInfoList; } }
    public int LmIndexOffset { get { return m_LmIndexOffset; } set { m_LmIndexOffset = value; } }

    /// <summary>
    /// Replaces any earlier list. Inactive renderers are included. Paths are relative to root, and
    /// root's own renderer gets an empty path. Apply resolves paths from this object's transform,
    /// so root should be this object or one with the same hierarchy.
    /// </summary>
    public void SaveInfo(GameObject root)
    {
        m_SavedLmInfoList.Clear();
        foreach (Renderer rend in root.GetComponentsInChildren<Renderer>(true))
        {
            SavedLmInfo info = new SavedLmInfo();
            info.NameInHierarchy = PathFrom(root.transform, rend.transform);
            info.LightmapIndex = rend.lightmapIndex;
            info.LightmapScaleOffset = rend.lightmapScaleOffset;
            m_SavedLmInfoList.Add(info);
        }
    }

    public void CopyTo(LmInfoComp target)
    {
        target.m_SavedLmInfoList.Clear();
        foreach (SavedLmInfo info in m_SavedLmInfoList)
        {
            SavedLmInfo copy = new SavedLmInfo();
            copy.NameInHierarchy = info.NameInHierarchy;
            copy.LightmapIndex = info.LightmapIndex;
            copy.LightmapScaleOffset = info.LightmapScaleOffset;
            target.m_SavedLmInfoList.Add(copy);
        }
        target.m_LmIndexOffset = m_LmIndexOffset;
    }

    public void Apply()
    {
        foreach (SavedLmInfo info in m_SavedLmInfoList)
        {
            // Transform.Find returns the first child matching each name, so siblings with the same
            // name all resolve to the first one.
            Transform tr = string.IsNullOrEmpty(info.NameInHierarchy) ? transform : transform.Find(info.NameInHierarchy);
            Renderer rend = tr != null ? tr.GetComponent<Renderer>() : null;
            if (rend == null)
            {
                Debug.LogWarning("LmInfoComp: no renderer at " + info.NameInHierarchy + " below " + name);
                continue;
            }
            // A negative index stays as is, so a renderer baked without a lightmap keeps none.
            // Baked indices are shifted by the offset: saved 2 with offset 3 becomes 5.
            rend.lightmapIndex = info.LightmapIndex < 0 ? info.LightmapIndex : info.LightmapIndex + m_LmIndexOffset;
            rend.lightmapScaleOffset = info.LightmapScaleOffset;
        }
    }

    static string PathFrom(Transform root, Transform tr)
    {
        string path = "";
        // tr must be root or below it. Otherwise the walk passes the top of the hierarchy and
        // reads the name of a null parent.
        for (; tr != root; tr = tr.parent)
            path = path.Length == 0 ? tr.name : tr.name + "/" + path;
        return path;
    }
}
