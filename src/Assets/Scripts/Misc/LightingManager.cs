/*
 * Singleton that keeps serialized light prefabs for product types and one reflection probe, which
 * UpdateReflectionProbe re-renders on demand.
 */
using UnityEngine;

public class LightingManager : Singleton<LightingManager>
{
    #region Public Variables

    #endregion

    #region Serialized Variables
    [SerializeField] private GameObject m_InteriorsLightPrefab;
    [SerializeField] private GameObject m_CornerLightPrefab;
    [SerializeField] private GameObject m_LoftLightPrefab;
    [SerializeField] private GameObject m_StudyTableLightPrefab;
    [SerializeField] private GameObject m_TvUnitLightPrefab;
    [SerializeField] private ReflectionProbe m_ReflectionProbe;
    #endregion

    #region Private Variables
    #endregion
    
    #region Monobehaviour Messages

    #endregion

    #region Public Functions 
    
    public void AttachLighting(ProductBehaviour sec) {
    }

    public void UpdateReflectionProbe() {
        // RenderProbe re-renders a realtime probe, so the assigned probe must be in realtime mode
        // for this call to refresh its reflections.
        m_ReflectionProbe.RenderProbe();
    }
    
    #endregion

    #region Private Function
    #endregion
}
