/*
 * Keeps the selected finish color. On Start it tints each button with its palette color and
 * reports finish 0 to the GUI manager; ChangeFinish stores the new index and pushes that palette
 * color onto every module the configuration manager lists.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Regulates available finish colors and applies the selected finish to all modules
/// </summary>
public class FinishesManager : Singleton<FinishesManager> {

    [SerializeField]
    protected Texture2D[] m_FinishesList;
    [SerializeField]
    protected Color32[] m_FinishesColorList;

    [SerializeField]
    protected UnityEngine.UI.Image[] btnImages;

    int m_finishIndex;

    void Start() {
        // The same index i reads both arrays, so btnImages needs at least as many entries as
        // m_FinishesColorList.
        for (int i = 0; i < m_FinishesColorList.Length; i++) {
            btnImages[i].color = m_FinishesColorList[i];
        }
        m_finishIndex = 0;
        Singleton<GuiInteractionManager>.Instance.FinishTapped(m_finishIndex);

    }

    public void ChangeFinish(int finishIndex) {
        m_finishIndex = finishIndex;
        ModuleBehaviour[] modules = Singleton<ConfigurationManager>.Instance.GetModuleList(null, null);
        foreach (ModuleBehaviour module in modules) {
            module.Finish = m_FinishesColorList[finishIndex];
        }
    }

    public int CurrentFinishIndex {
        get { return m_finishIndex; }
    }

    public Color32 CurrentFinish {
        get { return m_FinishesColorList[m_finishIndex]; }
    }
    
}
