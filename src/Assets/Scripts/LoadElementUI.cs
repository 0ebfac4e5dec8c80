/*
 * Shows one saved configuration in the load list. SaveGameManager.LoadGame sets its name and
 * thumbnail through the write-only properties, and its buttons send the displayed name back as the
 * key for loading or deleting.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadElementUI : MonoBehaviour
{
    [SerializeField]
    protected Text m_LoadName;

    [SerializeField]
    protected RawImage m_LoadThumbnail;

    public Texture2D Thumbnail
    {
        set
        {
            m_LoadThumbnail.texture = value;
        }
    }

    public string LoadName
    {
        set
        {
            m_LoadName.text = value;
        }
    }

    public void BtnTapped()
    {
        // UsSaveGameManager handles the tap whenever its instance exists; SaveGameManager is used
        // only when it doesn't, and delete follows the same rule.
        if (Singleton<UsSaveGameManager>.Instance != null) { Singleton<UsSaveGameManager>.Instance.LoadTapped(m_LoadName.text); return; }
        Singleton<SaveGameManager>.Instance.LoadTapped(m_LoadName.text);
    }

    public void DelBtnTapped()
    {
        if (Singleton<UsSaveGameManager>.Instance != null) { Singleton<UsSaveGameManager>.Instance.DelBtnTapped(m_LoadName.text); return; }
        Singleton<SaveGameManager>.Instance.DelBtnTapped(m_LoadName.text);
    }
}
