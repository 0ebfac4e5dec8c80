using System.Collections;
using LitJson;
using UnityEngine;

// The prices of the older wardrobe price model (WardrobePriceCalculator). Flat prices are fields of
// the scene; the prices that go by size are in m_PricingJSON, one table per kind, keyed as
// AdtlShelvesPricing's: width (mm) -> depth (mm) -> material (ConfigManager.ProductMaterial) -> price:
// { "Wardrobe": { "<width>": { "<depth>": { "PLPB": <price>, "Plywood": <price> }, ... }, ... },
//   "Loft": { ... }, "AdditionalLoft": { ... } }
// "Loft" is a loft on a wardrobe, "AdditionalLoft" any other loft and the hanging lofts.
public class WardrobePriceDetails : Singleton<WardrobePriceDetails>
{
    [SerializeField] protected TextAsset m_PricingJSON;
    [SerializeField] protected float m_MirrorPrice;
    [SerializeField] protected float m_SlidingSystemCost;
    [SerializeField] protected float m_WardrobeDiscount;
    [SerializeField] protected float m_LoftDiscount;
    [SerializeField] protected float m_AdditionalLoftDiscount;

    protected JsonData _pricingMap;

    public float MirrorPrice
    {
        get { return m_MirrorPrice; }
    }

    private void Awake()
    {
        // GetPrice reads _pricingMap, which is set only here, so no price can be looked up before
        // Awake has run.
        _pricingMap = JsonMapper.ToObject<JsonData>(m_PricingJSON.text);
    }

    public float GetPrice(ProductBehaviour wardrobe)
    {
        return GetPrice("Wardrobe", wardrobe);
    }

    public float GetLoftPrice(ProductBehaviour loft)
    {
        return GetPrice("Loft", loft);
    }

    public float GetAdditionalLoftPrice(ProductBehaviour loft)
    {
        return GetPrice("AdditionalLoft", loft);
    }

    public float GetSlidingSystemCost()
    {
        return m_SlidingSystemCost;
    }

    public float GetWardrobeDiscount()
    {
        return m_WardrobeDiscount;
    }

    public float GetLoftDiscount()
    {
        return m_LoftDiscount;
    }

    public float GerAdditionalLoftDiscount()
    {
        return m_AdditionalLoftDiscount;
    }

    /// <summary>
    /// Walks the table, then width, then depth, then the current global material. A missing key at
    /// any level logs the whole path and returns 0, so an unknown size is priced at 0 instead of
    /// failing.
    /// </summary>
    protected float GetPrice(string table, ProductBehaviour product)
    {
        // The keys are the ToString text of width and depth, so they must match the JSON keys
        // exactly. A width of 900 gives "900"; a width with a fraction prints its decimals and
        // finds no key.
        string[] keys = { table, product.Info.Width.ToString(), product.Info.Depth.ToString(),
            Singleton<ConfigManager>.Instance.GlobalMaterial.ToString() };
        JsonData price = _pricingMap;
        foreach (string key in keys)
        {
            if (!((IDictionary)price).Contains(key))
            {
                Debug.LogWarning(string.Format("Price not found: {0}", string.Join(" / ", keys)));
                return 0;
            }
            price = price[key];
        }
        return (float)price;
    }
}
