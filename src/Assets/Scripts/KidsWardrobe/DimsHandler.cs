/*
 * Sizes a dimension label's rect from the extent times MmToMtFactor and prints both sides in feet
 * after dividing by FtToMmFactor; the vertical dimension can be hidden.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dims handler.
/// </summary>
public class DimsHandler : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_DimParent;
	[SerializeField]
	private GameObject m_VerticalDim;
	[SerializeField]
	private Text m_Width;
	[SerializeField]
	private Text m_Height;
	
	public void SetDimensions(Vector2 dim, bool showHeightDim = true)
	{
		m_DimParent.sizeDelta = dim * ConfigManager.Instance.MmToMtFactor;
		dim /= ConfigManager.Instance.FtToMmFactor;
		// ##.## drops trailing zeros and the leading zero, so 0.5 prints as .5 ft.
		m_Width.text = string.Format("{0:##.##} ft", dim.x);
		m_Height.text = string.Format("{0:##.##} ft", dim.y);
		m_VerticalDim.SetActive(showHeightDim);
	}
}
