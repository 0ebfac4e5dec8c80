using UnityEngine;
using System.Collections.Generic;

public class WallMaterialManager : Singleton<WallMaterialManager>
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

	void Start()
	{
		// The 0 index will be the default material.
		m_CurrentMatIndex = 0;
		UpdateWallMaterial();
	}

	public void UpdateWallMaterial()
	{
		foreach (var renderer in m_WallMeshRendererList)
		{
			// Setting .material gives each renderer its own material instance.
			renderer.material = m_WallMatList[m_CurrentMatIndex];
		}
		Debug.Log("Updated wall material of index " + m_CurrentMatIndex);
	}

    /// <summary>
    /// index must be a valid position in m_WallMatList.
    /// </summary>
    public void SetWallMat(int index)
    {
        // if the material is already assigned to that wall, no need to update
        if (m_CurrentMatIndex != index)
        {
            m_CurrentMatIndex = index;
			UpdateWallMaterial();
        }
    }
}
