/*
 * Holds floor materials and an index into them; SetFloorMat stores the index, then
 * UpdateFloorMaterial assigns the material at that index to the floor renderer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Regulates available floor materials and updates material properties
/// </summary>
public class FloorManager : Singleton<FloorManager> {
    #region serrialized fields
    [SerializeField]
    protected Renderer m_FloorMeshRenderer;
    [SerializeField]
	protected List<Material> m_FloorMatList;
    #endregion
    #region local variables
    protected int m_CurrentMatIndex;
    #endregion
    #region public interface methods
    public int CurrentMatIndex {
        get { return m_CurrentMatIndex; }
    }
  
    #endregion
    #region Unity overrides
    /// <summary>
    /// intitiajze floor material index
    /// </summary>
    void Start() {
        // Start resets the index to 0 but applies no material, so the renderer keeps its current
        // one until SetFloorMat or UpdateFloorMaterial runs.
        m_CurrentMatIndex = 0;
    }
    #endregion
    #region private methods
    public void UpdateFloorMaterial() {
        m_FloorMeshRenderer.material = m_FloorMatList[m_CurrentMatIndex];
        Debug.Log("Updated floor material of index " + m_CurrentMatIndex);
    }
	
    public void SetFloorMat(int index) {
        m_CurrentMatIndex = index;
        UpdateFloorMaterial();
    }
    #endregion
}
