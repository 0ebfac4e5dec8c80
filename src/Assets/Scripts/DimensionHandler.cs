/*
 * Sizes a dimension rect to the given vector and labels its width and height after converting them
 * with ResizeRoom's FeetConverter.
 */
using UnityEngine;
using UnityEngine.UI;

public class DimensionHandler : MonoBehaviour {

    [SerializeField]
    private RectTransform m_DimParent;

    [SerializeField]
    private Text m_Width;

    [SerializeField]
    private Text m_Height;

    public void SetDimensions(Vector2 dim)
    {
        m_DimParent.sizeDelta = dim;

        dim *= Singleton<ResizeRoom>.Instance.FeetConverter;
        // The "##.##" format drops leading and trailing zeros, so 3.456 shows as "3.46 ft" and 0.5
        // as ".5 ft".
        m_Width.text = string.Format ("{0:##.##} ft", dim.x);
        m_Height.text = string.Format("{0:##.##} ft", dim.y);
    }
}
