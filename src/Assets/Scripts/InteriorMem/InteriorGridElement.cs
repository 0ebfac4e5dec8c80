using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A toggle of the interior grid: shows an interior option and, when tapped on, puts it in the selected product
/// (or, for the top part, in the product's wall unit).
/// </summary>
public class InteriorGridElement : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    protected Image m_Image;

    protected InteriorsManager.BtnInteriorPair m_BtnInteriorPair;

    public InteriorsManager.BtnInteriorPair BtnInteriorPair
    {
        get { return m_BtnInteriorPair; }
        set
        {
            m_BtnInteriorPair = value;
            // Setting the pair also swaps the shown sprite, so m_Image must be assigned.
            m_Image.sprite = m_BtnInteriorPair.ButtonUI;
        }
    }

    public bool IsTopPart
    {
        get;
        set;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Does nothing unless this object's Toggle is on when the click arrives.
        if (!GetComponent<Toggle>().isOn)           return;

        ProductBehaviour product = Singleton<InteractionManager>.Instance.CurrentSelectedProduct;
        // The top part targets the selected product's wall unit; a selected product must exist.
        if (IsTopPart)
            product = product.WallUnitModelObj;

        // The index is looked up against the target product's family and width, so a top part uses
        // the wall unit's option list.
        int interiorIndex = Singleton<InteriorsManager>.Instance.GetInteriorIndex(this, product);
        Debug.Log("Interior Btn Tapped with index " + interiorIndex);
        product.ChangeInterior(interiorIndex);
        // Price is recalculated after the interior changes.
        Singleton<UsPriceCalculator>.Instance.CalculatePrice();
    }

    public void SetSelected(bool selected)
    {
        GetComponent<Toggle>().isOn = selected;
    }
}
