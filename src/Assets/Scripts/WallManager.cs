/*
 * Applies the wall material chosen by index to every wall renderer and keeps that index, so
 * SaveGameManager can save it and SetWallMat can restore it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallManager : Singleton<WallManager>
{

    [SerializeField]
    protected List<Renderer> m_WallMeshRendererList;

    [SerializeField]
    protected List<Material> m_WallMatList;

    protected int m_CurrentMatIndex;
    public int CurrentMatIndex
    {
        get
        {
            return m_CurrentMatIndex;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Only the index is reset here; the renderers keep their scene materials until SetWallMat
        // or UpdateWallMaterial runs.
        m_CurrentMatIndex = 0;
    }

    public void UpdateWallMaterial()
    {
        foreach (Renderer wallRenderer in m_WallMeshRendererList)
        {
            wallRenderer.material = m_WallMatList[m_CurrentMatIndex];
        }
        Debug.Log("Updated floor material of index "+m_CurrentMatIndex);
    }

    /// <summary>
    /// index must be valid for m_WallMatList, or the lookup in UpdateWallMaterial throws.
    /// </summary>
    public void SetWallMat (int index) {
        m_CurrentMatIndex = index;
        UpdateWallMaterial();
    }
}
