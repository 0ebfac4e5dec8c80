/*
 * Computes a marked total and a discounted total for the configuration held by ConfigManager.
 * CalculatePrice sums Wardrobe-family sections with their mirrors, extra shelves and sliding
 * systems, then adds lofts and hanging lofts. It derives the selling price by subtracting
 * discounts for adjacent wardrobes and for each loft and hanging loft beyond the first. The loft
 * methods refill the lists the discount step counts, so they must run before it. Unit prices and
 * discounts come from WardrobePriceDetails and AdtlShelvesPricing.
 */
using UnityEngine;
using System.Collections.Generic;

public class WardrobePriceCalculator : Singleton<WardrobePriceCalculator>
{
    public enum WardrobeDoorType
    {
        Swinging,
        Sliding
    }

    protected List<ProductBehaviour> m_WardrobeList = new List<ProductBehaviour>(); 
    protected List<ProductBehaviour> m_LoftList = new List<ProductBehaviour>();
    /// <summary>
    /// Refilled by CalculateAdditionalLoftPrice and read by the hanging-loft discount.
    /// </summary>
    protected List<ProductBehaviour> m_HangingLoftList = new List<ProductBehaviour>();
    protected List<ProductBehaviour> m_LeftLoftList = new List<ProductBehaviour>();
    protected List<ProductBehaviour> m_RightLoftList = new List<ProductBehaviour>();

    protected float m_TotalWidth;
    protected float m_LoftTotalWidth;

    protected float m_TotalPrice;
    public float TotalPrice
    {
        get { return m_TotalPrice; }
    }

    protected float m_TotalMarkedPrice;
    public float TotalMarkedPrice
    {
        get { return m_TotalMarkedPrice; }
    }

    public void CalculatePrice()
    {
        // Both totals are reset, so repeated calls do not accumulate.
        m_TotalPrice = m_TotalMarkedPrice = 0.0f;

        //Wardrobes
        m_WardrobeList.Clear();
        m_WardrobeList.AddRange(Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe));
        foreach (ProductBehaviour section in m_WardrobeList)
        {
            Debug.Log(string.Format("Price for section [{0}] is {1}", section, Singleton<WardrobePriceDetails>.Instance.GetPrice(section)));
            m_TotalMarkedPrice += Singleton<WardrobePriceDetails>.Instance.GetPrice(section);

            //Add mirrors
            if (section.NumMirrors > 0)
            {
                // A two-door section is charged for every mirror. A single-door section is charged
                // for one, so NumMirrors 2 with one door bills one mirror.
                int numMirrors = section.Info.TwoDoor ? section.NumMirrors : 1;
                m_TotalMarkedPrice += numMirrors * Singleton<WardrobePriceDetails>.Instance.MirrorPrice;
            }

            //Add shelves
            AdtnlShelvesInfo moreShelves = section.GetComponent<AdtnlShelvesInfo>();
            if(moreShelves != null)
            {
                int numShelves = moreShelves.NumShelves;
                // Per-shelf price depends on the section's width and depth and on the global
                // material name. Three shelves at price P add 3P.
                m_TotalMarkedPrice += numShelves * Singleton<AdtlShelvesPricing>.Instance.
                    GetPrice(section.Info.Width, section.Info.Depth, 
                    Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
            }

            //Add sliding systems

            if (section.Info.DoorStyle == ProductInfo.DoorType.Sliding)
            {
                // Sliding systems are charged once per sliding section whose door position is
                // Left. Sliding sections in other positions add nothing.
                if (section.Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Left)
                {
                    m_TotalMarkedPrice += Singleton<WardrobePriceDetails>.Instance.GetSlidingSystemCost();
                }
            }
        }

        //Lofts
        m_TotalMarkedPrice += CalculateLoftPrice();
        m_TotalMarkedPrice += CalculateAdditionalLoftPrice();

        //If no wardrobe then no cost
        if(m_TotalMarkedPrice == 0.0f)
        {
            m_TotalPrice = 0.0f;
        }
        else
        {
            m_TotalPrice = m_TotalMarkedPrice;

            //Adjacency
            int numAdjacentWardrobes = CalculateNumAdjacentWardrobes();
            if (numAdjacentWardrobes > 0)
            {
                // One wardrobe discount per adjacent pair: three wardrobes in a row give two pairs
                // and two discounts.
                m_TotalPrice = m_TotalPrice - (numAdjacentWardrobes * Singleton<WardrobePriceDetails>.Instance.GetWardrobeDiscount());
            }
            
            //Wardrobe-loft discount
            if (m_LoftList.Count > 1)
            { 
                // The first loft, corner wardrobe lofts included, is undiscounted: three lofts
                // give two loft discounts.
                m_TotalPrice = m_TotalPrice - Mathf.Max(0, (m_LoftList.Count - 1)) * Singleton<WardrobePriceDetails>.Instance.GetLoftDiscount();
            }

            //Additional loft discount
            if (m_HangingLoftList.Count > 1)
            {
                // Hanging lofts follow the same rule with their own discount amount.
                m_TotalPrice = m_TotalPrice - Mathf.Max(0, (m_HangingLoftList.Count - 1)) * Singleton<WardrobePriceDetails>.Instance.GerAdditionalLoftDiscount();
            }
        }

        // Both totals are rounded to whole values but kept as floats. Mathf.RoundToInt sends
        // halves to the even neighbour.
        m_TotalPrice = Mathf.RoundToInt(m_TotalPrice);
        m_TotalMarkedPrice = Mathf.RoundToInt(m_TotalMarkedPrice);
    }


    #region Price Calcs
    /// <summary>
    /// Counts adjacent wardrobe pairs along each wall. The left wall is ordered by ascending z, the
    /// front by ascending x and the right by descending z. If any corner wardrobe exists, the
    /// highest-z product on the left wall and on the right wall each add one when it is a Wardrobe.
    /// </summary>
    protected int CalculateNumAdjacentWardrobes()
    {
        int numAdjacent = 0;
        bool hasCorner = false;

        ProductBehaviour[] corners = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);
        if(corners.Length > 0)
        {
            hasCorner = true;
        }

        ProductBehaviour[] leftProducts = Singleton<ConfigManager>.Instance.GetProductListByPlacement(ProductInfo.ProductPlacement.Left, false);
        ProductBehaviour[] frontProducts = Singleton<ConfigManager>.Instance.GetProductListByPlacement(ProductInfo.ProductPlacement.Front, false);
        ProductBehaviour[] rightProducts = Singleton<ConfigManager>.Instance.GetProductListByPlacement(ProductInfo.ProductPlacement.Right, false);

        if(leftProducts.Length > 0)
        {
            
            // Sorting makes array neighbours wall neighbours, so the last element is the left
            // product with the largest z.
            System.Array.Sort(leftProducts, delegate(ProductBehaviour a, ProductBehaviour b) {return a.transform.position.z.CompareTo(b.transform.position.z);});
            numAdjacent += CalculateNumAdjacentWardobeInList(leftProducts);
            if (hasCorner && leftProducts[leftProducts.Length - 1].Info.Family == ProductInfo.ProductFamily.Wardrobe)
            {
                ++numAdjacent;
            }
        }

        if (frontProducts.Length > 0)
        {
           System.Array.Sort(frontProducts, delegate(ProductBehaviour a, ProductBehaviour b) {return a.transform.position.x.CompareTo(b.transform.position.x);});
            numAdjacent += CalculateNumAdjacentWardobeInList(frontProducts);
        }

        if (rightProducts.Length > 0)
        {
            
            // Descending order puts the right-wall product with the largest z first, which is the
            // element checked against the corner below.
            System.Array.Sort(rightProducts, delegate(ProductBehaviour a, ProductBehaviour b) {return b.transform.position.z.CompareTo(a.transform.position.z);});
            numAdjacent += CalculateNumAdjacentWardobeInList(rightProducts);
            if (hasCorner && rightProducts[0].Info.Family == ProductInfo.ProductFamily.Wardrobe)
            {
                ++numAdjacent;
            }
        }

        return numAdjacent;
    }

    /// <summary>
    /// Wall units, study wall units and every loft family are skipped entirely, so they never break
    /// a run. Any other non-wardrobe family becomes prevProduct and does break it. For example,
    /// Wardrobe, Loft, Wardrobe, Dresser, Wardrobe yields 1.
    /// </summary>
    protected int CalculateNumAdjacentWardobeInList(ProductBehaviour[] sectionList)
    {
        int numAdjacent = 0;
        ProductBehaviour prevProduct = null;
        foreach (ProductBehaviour section in sectionList)
        {
            if (section.Info.Family == ProductInfo.ProductFamily.WallUnit ||
                section.Info.Family == ProductInfo.ProductFamily.StudyWallUnit ||
                section.Info.Family == ProductInfo.ProductFamily.Loft ||
                section.Info.Family == ProductInfo.ProductFamily.HangingLoft ||
                section.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
            {
                continue;
            }

            if (prevProduct != null)
            {
                if (section.Info.Family == ProductInfo.ProductFamily.Wardrobe || 
                    section.Info.Family == ProductInfo.ProductFamily.CornerWardrobe)
                {
                    if (prevProduct.Info.Family == ProductInfo.ProductFamily.Wardrobe ||
                        prevProduct.Info.Family == ProductInfo.ProductFamily.CornerWardrobe)
                    {
                        ++numAdjacent;
                    }
                }
            }

            prevProduct = section;
        }

        return numAdjacent;
    }

    public float CalculateLoftPrice()
    {
        // The list is cleared before the early return, so with no lofts the loft discount sees
        // zero.
        m_LoftList.Clear();

        m_LoftList.AddRange(Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Loft));
        m_LoftList.AddRange(Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobeLoft));
        if (m_LoftList.Count < 1)
            return 0.0f;

        float price = 0.0f;
        foreach (ProductBehaviour loft in m_LoftList)
        {
            bool cornerLoft = false;
            WardrobeLoftBehaviour wardLoft = loft as WardrobeLoftBehaviour;
            if (wardLoft != null)
            {
                // Priced with GetLoftPrice when this is a WardrobeLoftBehaviour on a Wardrobe, a
                // CornerWardrobe, or a Dresser with OptionNum 1. Every other loft falls back to
                // the additional loft price.
                if (wardLoft.ParentProduct.Info.Family == ProductInfo.ProductFamily.Wardrobe ||
                    wardLoft.ParentProduct.Info.Family == ProductInfo.ProductFamily.CornerWardrobe)
                {
                    cornerLoft = true;
                }
                else if (wardLoft.ParentProduct.Info.Family == ProductInfo.ProductFamily.Dresser && 
                    wardLoft.ParentProduct.Info.OptionNum == 1)
                {
                    cornerLoft = true;
                }
            }

            if(cornerLoft)
            {
                price += Singleton<WardrobePriceDetails>.Instance.GetLoftPrice(loft);
            }
            else
            {
                price += Singleton<WardrobePriceDetails>.Instance.GetAdditionalLoftPrice(loft);
            }
        }

        return price;
    }

    /// <summary>
    /// Every hanging loft is priced at the additional loft rate. The refilled list is also what the
    /// hanging-loft discount counts.
    /// </summary>
    public float CalculateAdditionalLoftPrice()
    {
        m_HangingLoftList.Clear();
        
        m_HangingLoftList.AddRange(Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.HangingLoft));

        float price = 0.0f;
        foreach (ProductBehaviour loft in m_HangingLoftList)
        {
           price += Singleton<WardrobePriceDetails>.Instance.GetAdditionalLoftPrice(loft);
        }

        return price;
    }
    #endregion
    
}
