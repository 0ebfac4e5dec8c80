/*
 * A clickable grid cell that shows one finish's name and swatch and lets the user apply that
 * finish. Assigning FinishInfo fills the label and image. A pointer click, when the cell's Toggle
 * is on, passes this cell to FinishManager and DecalsManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FinishGridElement : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    protected Text m_FinishName;


    [SerializeField]
    protected RawImage m_Image;



    protected string				m_FinishParentName;
    protected FinishManager.FinishInfo	m_FinishInfo;

    public string FinishParentName
    {
        get { return m_FinishParentName; }
        set { m_FinishParentName = value; }
    }

    public FinishManager.FinishInfo FinishInfo
    {
        get { return m_FinishInfo; }
        set 
        {
            m_FinishInfo = value;
            // The setter uses m_FinishName and m_Image, so both must be assigned and the value
            // must not be null.
            m_FinishName.text = m_FinishInfo.FinishName.ToUpper();
            m_Image.texture = m_FinishInfo.SwatchTex;
        }
    }

    public bool IsSecondaryFinish
    {
        get;
        set;
    }

    public void OnBtnTapped()
    {
		// Acts only when the toggle is on. Unlike OnPointerClick, it does not notify
		// DecalsManager.
		if (!GetComponent<Toggle>().isOn)			return;

        Debug.Log ("Finish Btn Tapped with name " + m_FinishInfo.FinishName);
        Singleton<FinishManager>.Instance.ChangeFinish (this);
    }

	public void OnPointerClick(PointerEventData eventData)
	{
		if (!GetComponent<Toggle> ().isOn)			return;

		Debug.Log ("Finish Btn Tapped with name " + m_FinishInfo.FinishName);
		Singleton<FinishManager>.Instance.ChangeFinish (this);
		// Called after FinishManager, so decals are updated after the finish has been changed.
		Singleton<DecalsManager> .Instance.FinishChanged (this);
	}

    public void SetSelected(bool selected)
    {
		// GetComponentInChildren also searches this object, so it can reach the same Toggle that
		// the click checks use.
		GetComponentInChildren<Toggle> ().isOn = selected;
    }

}
