/*
 * Keeps the live state of a room furniture configurator. It holds per-wall shutter types,
 * per-family finish strings, section heights, handle, hinge and material choices, and the list of
 * placed products. Products join and leave the list through RegisterProduct and DeRegisterProduct,
 * and each change raises m_ConfigurationChanged and recomputes the per-wall width totals. The
 * query methods filter that list by position, placement and family. The string builders read those
 * results to produce a compact wardrobe code and an HTML summary of every wall. Which wall counts
 * as current is taken from the selected product when there is one, and from the camera facing
 * otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores all information about the current user configuration.
/// Has functions like Register, Deregister, GetProductByPosition etc
/// to perform transactions on the data stored.
/// Also stores global materials and hinges.
/// </summary>
public class ConfigManager : Singleton<ConfigManager>
{
    /// <summary>
    /// Joins a finish family and a finish name into one stored string, and splits it back apart.
    /// Every stored finish must contain this character, or the split readers below index past the
    /// end.
    /// </summary>
    public const char FINISH_SEP = '~';

    /// <summary>
    /// Start conditions; defaults.
    /// </summary>
    void Start()
    {
        // Only these three settings are reset here. GlobalMaterial is never assigned in this
        // class, so it keeps its enum default of 0, which is PLPB.
        GlobalHandleType = HandleType.HEB_SLIM;
        IsHingesSelected = false;
        IsChannelsSelected = false;
    }

    /// <summary>
    /// Global settings; defaults, and current selection.
    /// Root level meta data for the wardrobe design being built.
    /// </summary>
    protected float m_BottomSectionHeight = 2100f;
    /// <summary>
    /// Heights and depth are kept in millimetres; the factor properties below convert them.
    /// </summary>
    protected float m_TVUnitHeight = 600f;
    protected float m_WallUnitHeight = 300f;
    protected float m_CurrentDepth = 500f;
    /// <summary>
    /// Lookup table used by GetEquivalentValueInInches to map a calculated value back to the exact
    /// value it came from.
    /// </summary>
    [SerializeField]
    protected ValuePair[] m_MmInchesPairs;
    /// <summary>
    /// Lookup table used by GetEquivalentValueInFeet; values not in it fall back to a plain
    /// division.
    /// </summary>
    [SerializeField]
    protected ValuePair[] m_MmFeetPairs;
    [SerializeField]
    protected float m_MinLoftHeight;
    /// <summary>
    /// Raised with the new product on register and with null on deregister, before the width totals
    /// are recomputed.
    /// </summary>
    [SerializeField]
    protected ProductConfigChangedEvent m_ConfigurationChanged;
    [SerializeField]
    protected float m_CornerWardrobeWidth;

    public float MinLoftHeight
    {
        get
        {
            return m_MinLoftHeight;
        }
    }

    public float CornerWardrobeWidth
    {
        get
        {
            return m_CornerWardrobeWidth;
        }
        set
        {
            m_CornerWardrobeWidth = value;
        }
    }

    /// <summary>
    /// Passes through to RoomResize; no copy of the room size is kept here.
    /// </summary>
    public float CurrentRoomWidth
    {
        get
        {
            return Singleton<RoomResize>.Instance.NewWidth;
        }
    }

    public float CurrentRoomLength
    {
        get
        {
            return Singleton<RoomResize>.Instance.NewLength;
        }
    }


    //Shutter
    /// <summary>
    /// Shutter states. One per wall.
    /// </summary>
    protected ProductInfo.DoorType m_CurrentDoorType_Left;
    /// <summary>
    /// The door type is stored once per wall, and CurrentDoorType chooses which of these three
    /// fields to read or write.
    /// </summary>
    protected ProductInfo.DoorType m_CurrentDoorType_Front;
    protected ProductInfo.DoorType m_CurrentDoorType_Right;
    /// <summary>
    /// Picks the wall from the selected product's placement and, with nothing selected, from the
    /// camera facing. Any other value falls back to the front field when reading. When writing, the
    /// camera branch also falls back to the front field, but a selected product whose placement is
    /// none of the three leaves all three fields unchanged.
    /// </summary>
    public ProductInfo.DoorType CurrentDoorType
    {
        get
        {
            // Ignore camfacing if selected product is filled
            if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null)
            {
                if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Placement == ProductInfo.ProductPlacement.Left)
                {
                    return m_CurrentDoorType_Left;
                }
                else if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Placement == ProductInfo.ProductPlacement.Front)
                {
                    return m_CurrentDoorType_Front;
                }
                else if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Placement == ProductInfo.ProductPlacement.Right)
                {
                    return m_CurrentDoorType_Right;
                }
            }
            else
            {
                if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
                {
                    return m_CurrentDoorType_Left;
                }
                else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
                {
                    return m_CurrentDoorType_Front;
                }
                else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
                {
                    return m_CurrentDoorType_Right;
                }
            }
            return m_CurrentDoorType_Front;
        }
        set
        {
            // Ignore camfacing if selected product is filled
            if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null)
            {
                if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Placement == ProductInfo.ProductPlacement.Left)
                {
                    m_CurrentDoorType_Left = value;
                }
                else if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Placement == ProductInfo.ProductPlacement.Front)
                {
                    m_CurrentDoorType_Front = value;
                }
                else if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Placement == ProductInfo.ProductPlacement.Right)
                {
                    m_CurrentDoorType_Right = value;
                }
            }
            else
            {
                if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
                {
                    m_CurrentDoorType_Left = value;
                }
                else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
                {
                    m_CurrentDoorType_Front = value;
                }
                else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
                {
                    m_CurrentDoorType_Right = value;
                }
                else
                {
                    m_CurrentDoorType_Front = value;
                }
            }
        }
    }

    /// <summary>
    /// Configuration string exposed only through a getter.
    /// Gets created using the configuration list in CreateConfigString.
    /// </summary>
    public string m_ConfigString;

    public string ConfigString
    {
        get
        {
            // Rebuilt on every read, so the result always follows the current selection or camera
            // facing. Each read also recomputes the width totals.
            UpdateConfigString();
            return m_ConfigString;
        }
    }

    public float TopSectionHeight
    {
        get; set;
    }


    public float BottomSectionHeight
    {
        get
        {
            return m_BottomSectionHeight;
        }
        set
        {
            m_BottomSectionHeight = value;
        }
    }

    public float TVUnitHeight
    {
        get
        {
            return m_TVUnitHeight;
        }
        set
        {
            m_TVUnitHeight = value;
        }
    }

    public float WallUnitHeight
    {
        get
        {
            return m_WallUnitHeight;
        }
        set
        {
            m_WallUnitHeight = value;
        }
    }

    public float CurrentDepth
    {
        get
        {
            return m_CurrentDepth;
        }
        set
        {
            m_CurrentDepth = value;
        }
    }

    /// <summary>
    /// One foot is 0.3048 m, so a value in feet times this factor gives metres.
    /// </summary>
    public float FtToMtFactor
    {
        get
        {
            return 0.3048f;
        }
    }

    /// <summary>
    /// Converts the millimetre sizes in ProductInfo to Unity metres; GetSectionUnder uses it to
    /// find half a section's width.
    /// </summary>
    public float MmToMtFactor
    {
        get
        {
            return 0.001f;
        }
    }

    /// <summary>
    /// Used to turn millimetre widths into whole-foot digits for the config string and into feet
    /// when no table entry matches.
    /// </summary>
    public float FtToMmFactor
    {
        get
        {
            return 304.8f;
        }
    }

    // Separator should be '~'

    protected string m_DresserFinish2 = "Ross~Champagne";
    /// <summary>
    /// Second finish for the four families that have two. Wardrobes and corner wardrobes have only
    /// the primary finish below.
    /// </summary>
    protected string m_BookshelfFinish2 = "Ross~Champagne";
    protected string m_TVUnitFinish2 = "Ross~Champagne";
    protected string m_StudyTableFinish2 = "Ross~Champagne";
    protected string m_CurrentWardrobeFinish = "Daintree~Walnut";
    protected string m_CornerWardrobeFinish = "Daintree~Walnut";
    protected string m_DresserFinish = "Daintree~Walnut";
    protected string m_BookshelfFinish = "Daintree~Walnut";
    protected string m_TVUnitFinish = "Daintree~Walnut";
    protected string m_StudyTableFinish = "Daintree~Walnut";

    /// <summary>
    /// For families without a second finish, this returns the primary wardrobe finish instead, so
    /// callers always get a family~name string.
    /// </summary>
    public string GetCurrentFinish2(ProductInfo.ProductFamily family)
    {
        if (family == ProductInfo.ProductFamily.Dresser)
        {
            return m_DresserFinish2;
        }
        else if (family == ProductInfo.ProductFamily.Bookshelf)
        {
            return m_BookshelfFinish2;
        }
        else if (family == ProductInfo.ProductFamily.BaseTVUnit)
        {
            return m_TVUnitFinish2;
        }
        else if (family == ProductInfo.ProductFamily.Studytable)
        {
            return m_StudyTableFinish2;
        }
        else
        {
            return m_CurrentWardrobeFinish;
        }
    }

    /// <summary>
    /// Families other than Dresser, Bookshelf, BaseTVUnit and Studytable are ignored here, so no
    /// second finish is stored for them.
    /// </summary>
    public void SetCurrentFinish2(ProductInfo.ProductFamily family, string curFinishFamily, string curFinish)
    {
        if (family == ProductInfo.ProductFamily.Dresser)
        {
            m_DresserFinish2 = CreateFullFinishString(curFinishFamily, curFinish);
        }
        else if (family == ProductInfo.ProductFamily.Bookshelf)
        {
            m_BookshelfFinish2 = CreateFullFinishString(curFinishFamily, curFinish);
        }
        else if (family == ProductInfo.ProductFamily.BaseTVUnit)
        {
            m_TVUnitFinish2 = CreateFullFinishString(curFinishFamily, curFinish);
        }
        else if (family == ProductInfo.ProductFamily.Studytable)
        {
            m_StudyTableFinish2 = CreateFullFinishString(curFinishFamily, curFinish);
        }
    }

    /// <summary>
    /// Wardrobe and KidsWardrobe share one finish field. Any family not listed also reads the
    /// wardrobe finish.
    /// </summary>
    public string GetCurrentFinish(ProductInfo.ProductFamily family)
    {
        if (family == ProductInfo.ProductFamily.Wardrobe || family == ProductInfo.ProductFamily.KidsWardrobe)
        {
            return m_CurrentWardrobeFinish;
        }
        else if (family == ProductInfo.ProductFamily.CornerWardrobe)
        {
            return m_CornerWardrobeFinish;
        }
        else if (family == ProductInfo.ProductFamily.Dresser)
        {
            return m_DresserFinish;
        }
        else if (family == ProductInfo.ProductFamily.Bookshelf)
        {
            return m_BookshelfFinish;
        }
        else if (family == ProductInfo.ProductFamily.BaseTVUnit)
        {
            return m_TVUnitFinish;
        }
        else if (family == ProductInfo.ProductFamily.Studytable)
        {
            return m_StudyTableFinish;
        }
        else
        {
            return m_CurrentWardrobeFinish;
        }
    }

    public string GetCurrentFinishName(ProductInfo.ProductFamily family)
    {
        // For example, a stored value "A~B" splits into { "A", "B" }, and index 1 gives "B".
        string[] inSplit = GetCurrentFinish(family).Split(FINISH_SEP);
        return inSplit[1];
    }

    public string GetCurrentFinishFamily(ProductInfo.ProductFamily family)
    {
        string[] inSplit = GetCurrentFinish(family).Split(FINISH_SEP);
        return inSplit[0];
    }

    /// <summary>
    /// Unlisted families are ignored, so setting them stores nothing, even though GetCurrentFinish
    /// reads the wardrobe finish for them.
    /// </summary>
    public void SetCurrentFinish(ProductInfo.ProductFamily family, string curFinishFamily, string curFinish)
    {
        if (family == ProductInfo.ProductFamily.Wardrobe || family == ProductInfo.ProductFamily.KidsWardrobe)
        {
            m_CurrentWardrobeFinish = CreateFullFinishString(curFinishFamily, curFinish);
            Debug.Log("m_CurrentWardrobeFinish: " + m_CurrentWardrobeFinish);
        }
        else if (family == ProductInfo.ProductFamily.CornerWardrobe)
        {
            m_CornerWardrobeFinish = CreateFullFinishString(curFinishFamily, curFinish);
        }
        else if (family == ProductInfo.ProductFamily.Dresser)
        {
            m_DresserFinish = CreateFullFinishString(curFinishFamily, curFinish);
        }
        else if (family == ProductInfo.ProductFamily.Bookshelf)
        {
            m_BookshelfFinish = CreateFullFinishString(curFinishFamily, curFinish);
        }
        else if (family == ProductInfo.ProductFamily.BaseTVUnit)
        {
            m_TVUnitFinish = CreateFullFinishString(curFinishFamily, curFinish);
        }
        else if (family == ProductInfo.ProductFamily.Studytable)
        {
            m_StudyTableFinish = CreateFullFinishString(curFinishFamily, curFinish);
        }
    }

    /// <summary>
    /// Creates a finish string in the format specified by in floor.
    /// </summary>
    /// <param name="finishFamily"></param>
    /// <param name="finishName"></param>
    /// <returns></returns>
    public string CreateFullFinishString(string finishFamily, string finishName)
    {
        // For example, "A" and "B" give "A~B". Neither part should contain FINISH_SEP, or a later
        // split would give more than two parts and the name would be cut short.
        return finishFamily + FINISH_SEP + finishName;
    }

    /// <summary>
    /// Sets the finish family and finish names.
    /// </summary>
    /// <param name="fullFinish"></param>
    /// <param name="finishFamily"></param>
    /// <param name="finishName"></param>
    public void GetFinishStringSplit(string fullFinish, ref string finishFamily, ref string finishName)
    {
        // Any text after a second separator is dropped, because only parts 0 and 1 are read.
        string[] inSplit = fullFinish.Split(FINISH_SEP);
        finishFamily = inSplit[0];
        finishName = inSplit[1];
    }

    public enum HandleType
    {
        HEB_SLIM = 0,
        HEB_ARC = 1,
        HEB_FLOW = 2
    }

    /// <summary>
    /// Written into the summary by GetFullConfig: underscores become spaces before the text is
    /// passed to NorvanorUtil.ToCamel.
    /// </summary>
    public HandleType GlobalHandleType
    {
        get;
        set;
    }

    /// <summary>
    /// Only selects the "soft closing" or "normal" wording for hinges in GetFullConfig.
    /// </summary>
    public bool IsHingesSelected
    {
        get;
        set;
    }

    public bool IsChannelsSelected
    {
        get;
        set;
    }

    public enum ProductMaterial
    {
        PLPB = 0,
        Plywood
    }

    /// <summary>
    /// Chooses which of the two material paragraphs GetFullConfig writes.
    /// </summary>
    public ProductMaterial GlobalMaterial
    {
        get;
        set;
    }

    //Top and Bottom only
    protected float m_TotalHeight;

    /// <summary>
    /// Computed on each read rather than stored. It is the bottom section height plus the height of
    /// the first top-position loft, hanging loft or corner wardrobe loft found. With no loft it is
    /// just the bottom height. For example, 2100 + 600 = 2700.
    /// </summary>
    public float TotalHeight
    {
        get
        {
            // Get reference to the lofts
            ProductBehaviour[] topProducts = GetProductListByPosition(ProductInfo.ProductPosition.Top);
            // Array.Find returns the first match in list order, so if several lofts exist only one
            // height is used.
            ProductBehaviour loft = Array.Find(topProducts, x => x.Info.Family == ProductInfo.ProductFamily.Loft || x.Info.Family == ProductInfo.ProductFamily.HangingLoft || x.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft);
            if (loft == null)
            {
                return m_BottomSectionHeight;
            }
            else
            {
                return m_BottomSectionHeight + loft.Info.Height;
            }
        }
        protected set
        {
            m_TotalHeight = value;
        }
    }

    /// <summary>
    /// The six per-wall totals are plain fields that UpdateTotalWidth zeroes and rebuilds from the
    /// product list, so values set through the public setters last only until the next recompute.
    /// </summary>
    protected float m_TotalWidthLeftBottom;
    public float TotalWidthLeftBottom
    {
        get
        {
            return m_TotalWidthLeftBottom;
        }
        set
        {
            m_TotalWidthLeftBottom = value;
        }
    }

    protected float m_TotalWidthLeftTop;
    public float TotalWidthLeftTop
    {
        get
        {
            return m_TotalWidthLeftTop;
        }
        set
        {
            m_TotalWidthLeftTop = value;
        }
    }

    protected float m_TotalWidthFrontBottom;
    public float TotalWidthFrontBottom
    {
        get
        {
            return m_TotalWidthFrontBottom;
        }
        set
        {
            m_TotalWidthFrontBottom = value;
        }
    }

    protected float m_TotalWidthFrontTop;
    public float TotalWidthFrontTop
    {
        get
        {
            return m_TotalWidthFrontTop;
        }
        set
        {
            m_TotalWidthFrontTop = value;
        }
    }

    protected float m_TotalWidthRightBottom;
    public float TotalWidthRightBottom
    {
        get
        {
            return m_TotalWidthRightBottom;
        }
        set
        {
            m_TotalWidthRightBottom = value;
        }
    }

    protected float m_TotalWidthRightTop;
    public float TotalWidthRightTop
    {
        get
        {
            return m_TotalWidthRightTop;
        }
        set
        {
            m_TotalWidthRightTop = value;
        }
    }

    /// <summary>
    /// Front run length counting both floor sections and hanging lofts. It has no setter and is
    /// only built by UpdateTotalWidth.
    /// </summary>
    protected float m_TotalWidthFront;
    public float TotalWidthFront
    {
        get
        {
            return m_TotalWidthFront;
        }
    }

    /// <summary>
    /// The single list behind every query. The order is insertion order, so callers that need
    /// left-to-right order sort the returned arrays themselves.
    /// </summary>
    protected List<ProductBehaviour> m_CurrentProductList = new List<ProductBehaviour>();

    /// <summary>
    /// Returns false for a product that is already listed, so registering twice changes nothing and
    /// raises no event.
    /// </summary>
    public bool RegisterProduct(ProductBehaviour product)
    {
        if (m_CurrentProductList.Contains(product))
        {
            return false;
        }

        m_CurrentProductList.Add(product);
        Debug.Log("Product of type " + product.Info.Family.ToString() + " registered");

        if (product.Info.Position == ProductInfo.ProductPosition.Bottom)
        {
            // Listeners to the event below see this incremental total. UpdateTotalWidth then
            // rebuilds every total from the list.
            m_TotalWidthFrontBottom += product.Info.Width;
        }
        else if (product.Info.Position == ProductInfo.ProductPosition.Top)
        {
            m_TotalWidthFrontTop += product.Info.Width;
        }

        m_ConfigurationChanged.Invoke(product);
        UpdateTotalWidth();


        return true;
    }

    /// <summary>
    /// Returns false with a warning for a product that is not listed. On success the event is
    /// raised with null, because there is no new product to pass.
    /// </summary>
    public bool DeRegisterProduct(ProductBehaviour product)
    {
        if (!m_CurrentProductList.Contains(product))
        {
            Debug.LogWarning("Product wasn't registered to be deregistered.");
            return false;
        }

        m_CurrentProductList.Remove(product);
        // This is the same kind of incremental adjustment as in RegisterProduct, and
        // UpdateTotalWidth replaces it two lines later.
        m_TotalWidthFrontBottom -= product.Info.Width;
        m_ConfigurationChanged.Invoke(null);
        UpdateTotalWidth();
        return true;
    }

    public ProductBehaviour[] GetProductList()
    {
        // Returns a new array, so callers may sort or change it without touching the stored list.
        return m_CurrentProductList.ToArray();
    }

    /// <summary>
    /// Filters by top or bottom position only. With ignoreCW set, corner wardrobes and their lofts
    /// are left out. For example, TotalHeight calls it with Top to find a loft.
    /// </summary>
    public ProductBehaviour[] GetProductListByPosition(ProductInfo.ProductPosition pos, bool ignoreCW = false)
    {
        List<ProductBehaviour> returnList = new List<ProductBehaviour>(1);
        foreach (ProductBehaviour product in m_CurrentProductList)
        {
            if (product.Info.Position == pos)
            {
                if (ignoreCW)
                {
                    if (product.Info.Family == ProductInfo.ProductFamily.CornerWardrobe || product.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
                    {
                        continue;
                    }
                }
                returnList.Add(product);
            }
        }

        return returnList.ToArray();
    }

    /// <summary>
    /// Unlike the overload above, this one always skips wall units and study wall units, whatever
    /// position is asked for.
    /// </summary>
    public ProductBehaviour[] GetProductListByPosition(ProductInfo.ProductPosition pos, ProductInfo.ProductPlacement placement)
    {
        List<ProductBehaviour> returnList = new List<ProductBehaviour>();
        foreach (ProductBehaviour product in m_CurrentProductList)
        {
            if (product.Info.Family == ProductInfo.ProductFamily.WallUnit || product.Info.Family == ProductInfo.ProductFamily.StudyWallUnit)
                continue;
            else if (product.Info.Position == pos && product.Info.Placement == placement)
            {
                returnList.Add(product);
            }
        }

        return returnList.ToArray();
    }

    /// <summary>
    /// Matches on position, placement and family together with no exclusions, so it returns only
    /// exact matches.
    /// </summary>
    public ProductBehaviour[] GetProductListByPosition(ProductInfo.ProductPosition pos, ProductInfo.ProductPlacement placement, ProductInfo.ProductFamily family)
    {
        List<ProductBehaviour> returnList = new List<ProductBehaviour>();
        foreach (ProductBehaviour product in m_CurrentProductList)
        {
            if (product.Info.Position == pos && product.Info.Placement == placement && product.Info.Family == family)
            {
                returnList.Add(product);
            }
        }

        return returnList.ToArray();
    }

    /// <summary>
    /// Family-only filter with no placement check. DoesWallHaveLoft uses it to find corner wardrobe
    /// lofts on any wall.
    /// </summary>
    public ProductBehaviour[] GetProductListOfType(ProductInfo.ProductFamily family)
    {
        List<ProductBehaviour> returnList = new List<ProductBehaviour>();
        foreach (ProductBehaviour product in m_CurrentProductList)
        {
            if (product.Info.Family == family)
            {
                returnList.Add(product);
            }
        }

        return returnList.ToArray();
    }

    /// <summary>
    /// Used throughout for "wardrobes on this wall" queries, such as in UpdateConfigString and
    /// GetSectionUnder.
    /// </summary>
    public ProductBehaviour[] GetProductListOfType(ProductInfo.ProductFamily family, ProductInfo.ProductPlacement placement)
    {
        List<ProductBehaviour> returnList = new List<ProductBehaviour>();
        foreach (ProductBehaviour product in m_CurrentProductList)
        {
            if (product.Info.Family == family && product.Info.Placement == placement)
            {
                returnList.Add(product);
            }
        }

        return returnList.ToArray();
    }

    /// <summary>
    /// Returns every position on one wall. The ignoreCW flag drops corner wardrobes and their
    /// lofts, which is how DoesWallHaveAnySections ignores them.
    /// </summary>
    public ProductBehaviour[] GetProductListByPlacement(ProductInfo.ProductPlacement placement, bool ignoreCW = false)
    {
        List<ProductBehaviour> returnList = new List<ProductBehaviour>();
        foreach (ProductBehaviour product in m_CurrentProductList)
        {
            if (product.Info.Placement == placement)
            {
                if (ignoreCW)
                {
                    if (product.Info.Family == ProductInfo.ProductFamily.CornerWardrobe || product.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
                    {
                        continue;
                    }
                }
                returnList.Add(product);
            }
        }

        return returnList.ToArray();
    }

    /// <summary>
    /// Zeroes all totals and sums them again from the list, so the result depends only on what is
    /// registered now. Products with a position other than Top or Bottom add nothing.
    /// </summary>
    public void UpdateTotalWidth()
    {
        m_TotalWidthLeftBottom = 0f;
        m_TotalWidthLeftTop = 0f;
        m_TotalWidthFrontBottom = 0f;
        m_TotalWidthFrontTop = 0f;
        m_TotalWidthRightBottom = 0f;
        m_TotalWidthRightTop = 0f;

        m_TotalWidthFront = 0f;

        foreach (ProductBehaviour product in m_CurrentProductList)
        {
            if (product.Info.Position == ProductInfo.ProductPosition.Bottom)
            {
                if (product.Info.Placement == ProductInfo.ProductPlacement.Left)
                {
                    m_TotalWidthLeftBottom += product.Info.Width;
                }
                else if (product.Info.Placement == ProductInfo.ProductPlacement.Front)
                {
                    // Corner wardrobes are left out of both front totals. For example, front
                    // wardrobes of 900 and 1200 with a 600 hanging loft give FrontBottom 2100,
                    // FrontTop 600 and Front 2700.
                    if (product.Info.Family != ProductInfo.ProductFamily.CornerWardrobe)
                    {
                        m_TotalWidthFrontBottom += product.Info.Width;
                        m_TotalWidthFront += product.Info.Width;
                    }
                }
                else if (product.Info.Placement == ProductInfo.ProductPlacement.Right)
                {
                    m_TotalWidthRightBottom += product.Info.Width;
                }
            }
            else if (product.Info.Position == ProductInfo.ProductPosition.Top
                && (product.Info.Family != ProductInfo.ProductFamily.WallUnit && product.Info.Family != ProductInfo.ProductFamily.StudyWallUnit))
            {
                if (product.Info.Placement == ProductInfo.ProductPlacement.Left)
                {
                    m_TotalWidthLeftTop += product.Info.Width;
                }
                else if (product.Info.Placement == ProductInfo.ProductPlacement.Front)
                {
                    // Corner wardrobe lofts are left out of the front top total, in the same way
                    // corner wardrobes are left out of the front bottom total.
                    if (product.Info.Family != ProductInfo.ProductFamily.CornerWardrobeLoft)
                    {
                        m_TotalWidthFrontTop += product.Info.Width;
                    }

                    // Only hanging lofts add to TotalWidthFront from the top row; ordinary lofts
                    // count in FrontTop only.
                    if (product.Info.Family == ProductInfo.ProductFamily.HangingLoft)
                    {
                        m_TotalWidthFront += product.Info.Width;
                    }
                }
                else if (product.Info.Placement == ProductInfo.ProductPlacement.Right)
                {
                    m_TotalWidthRightTop += product.Info.Width;
                }
            }
        }
    }

    /// <summary>
    /// Builds one digit per Wardrobe-family section on the current wall, read left to right.
    /// </summary>
    public void UpdateConfigString()
    {
        m_ConfigString = string.Empty;
        // This copy of the whole list is replaced in both branches below, so only wardrobes on one
        // wall reach the loop.
        ProductBehaviour[] wardrobes = m_CurrentProductList.ToArray();

        // Check viewing direction instead
        if (Singleton<InteractionManager>.Instance.CurrentSelectedProduct != null)
        {
            wardrobes = GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, Singleton<InteractionManager>.Instance.CurrentSelectedProduct.Info.Placement);
        }
        else
        {
            // Starts at Front, so a camera facing other than Left, Front or Right still yields the
            // front wall.
            ProductInfo.ProductPlacement prodwall = ProductInfo.ProductPlacement.Front;
            if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
                prodwall = ProductInfo.ProductPlacement.Left;
            else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
                prodwall = ProductInfo.ProductPlacement.Front;
            else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
                prodwall = ProductInfo.ProductPlacement.Right;

            wardrobes = GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, prodwall);
        }

        // Sorting by local x gives left-to-right order on the front wall. The code sorts by x for
        // the side walls too.
        Array.Sort(wardrobes, (x, y) => x.transform.localPosition.x.CompareTo(y.transform.localPosition.x));

        foreach (ProductBehaviour product in wardrobes)
        {
            if (product.Info.Family == ProductInfo.ProductFamily.Wardrobe)
            {
                // 1050 mm and 450 mm are fixed to "5" and "1". Any other width becomes whole feet,
                // for example 1200 / 304.8 ≈ 3.94, which rounds to "4", and 600 / 304.8 ≈ 1.97,
                // which rounds to "2".
                if (product.Info.Width == 1050f)
                {
                    m_ConfigString += "5";
                }
                else if (product.Info.Width == 450f)
                {
                    m_ConfigString += "1";
                }
                else
                {
                    // A width of 10 feet or more would add two characters for one section.
                    m_ConfigString += Mathf.RoundToInt(product.Info.Width / FtToMmFactor).ToString();
                }
            }
        }

        // Config string reads therefore also refresh the width totals as a side effect.
        UpdateTotalWidth();
    }

    //Warning, expensive
    public ProductBehaviour GetSectionUnder(Transform obj)
    {
        // Each branch below replaces this array. If the camera facing is none of the three, this
        // ten-slot array is still in place and its last slot, which is null, is returned.
        ProductBehaviour[] returnList = new ProductBehaviour[10];
        if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            // For the wall the camera faces, wardrobes are sorted along the wall, and the first
            // whose far edge (centre plus half its width in metres) reaches the object's
            // coordinate is returned.
            returnList = GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left);
            Array.Sort(returnList, (x,y) => x.transform.localPosition.z.CompareTo(y.transform.localPosition.z));

            foreach (ProductBehaviour pd in returnList)
            {
                // For example, a wardrobe centred at z 1.0 with width 900 mm has its edge at 1.0 +
                // 0.45 = 1.45, so an object at z 1.3 belongs to it.
                if (obj.transform.position.z <= pd.transform.position.z + (pd.Info.Width * ConfigManager.Instance.MmToMtFactor * 0.5f))
                {
                    return pd;
                }
            }
        }
        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
        {
            returnList = GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front);
            Array.Sort(returnList, (x,y) => x.transform.localPosition.x.CompareTo(y.transform.localPosition.x));

            foreach (ProductBehaviour pd in returnList)
            {
                if (obj.transform.position.x <= pd.transform.position.x + (pd.Info.Width * ConfigManager.Instance.MmToMtFactor * 0.5f))
                {
                    return pd;
                }
            }
        }
        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            returnList = GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right);
            // The right wall is walked in descending z, so the test uses the near edge (centre
            // minus half width) and a greater-or-equal comparison.
            Array.Sort(returnList, (x,y) => y.transform.localPosition.z.CompareTo(x.transform.localPosition.z));

            foreach (ProductBehaviour pd in returnList)
            {
                if (obj.transform.position.z >= pd.transform.position.z - (pd.Info.Width * ConfigManager.Instance.MmToMtFactor * 0.5f))
                {
                    return pd;
                }
            }
        }
        // An object past every section falls to the last section in sort order. An empty wall
        // gives null.
        return returnList.Length > 0 ? returnList[returnList.Length - 1] : null;
    }

    /// <summary>
    /// One row of the inspector-filled lookup tables: a computed value and the value to show in its
    /// place.
    /// </summary>
    [Serializable]
    public class ValuePair
    {
        public float CalcValue;
        public float OrigValue;
    }

    public float GetEquivalentValueInInches(float calcValue)
    {
        // Matched with Mathf.Approximately, so small float drift still hits the table entry. A
        // value not in the table is returned unchanged.
        ValuePair item = Array.Find<ValuePair>(m_MmInchesPairs, x => Mathf.Approximately(x.CalcValue, calcValue));
        if (item != null)
        {
            return item.OrigValue;
        }
        else
        {
            return calcValue;
        }
    }

    public float GetEquivalentValueInFeet(float mmValue)
    {
        // When the table has no entry, the value is divided by 304.8, so 2100 mm gives about 6.89
        // ft.
        ValuePair item = Array.Find<ValuePair>(m_MmFeetPairs, x => Mathf.Approximately(x.CalcValue, mmValue));
        if (item != null)
        {
            return item.OrigValue;
        }
        return mmValue / FtToMmFactor;
    }

    /// <summary>
    /// Lofts and hanging lofts are checked on the given wall only. Corner wardrobe lofts count on
    /// any wall unless ignoreCWLofts is set.
    /// </summary>
    public bool DoesWallHaveLoft(ProductInfo.ProductPlacement prodPlacement, bool ignoreCWLofts = false)
    {
        ProductBehaviour[] hangingLoftList = GetProductListOfType(ProductInfo.ProductFamily.HangingLoft, prodPlacement);
        ProductBehaviour[] loftList = GetProductListOfType(ProductInfo.ProductFamily.Loft, prodPlacement);
        ProductBehaviour[] cwLoftList = GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobeLoft);

        if (ignoreCWLofts)
        {
            return loftList.Length > 0 || hangingLoftList.Length > 0;
        }
        return loftList.Length > 0 || cwLoftList.Length > 0 || hangingLoftList.Length > 0;
    }

    public bool DoesWallHaveAnySections(ProductInfo.ProductPlacement prodPlacement)
    {
        // Corner wardrobe pieces are excluded, so a wall holding only those reports no sections.
        ProductBehaviour[] sections = GetProductListByPlacement(prodPlacement, true);
        return sections.Length > 0;
    }

    /// <summary>
    /// Builds an HTML message with one table per wall that has products, in front, left, right
    /// order. It then adds paragraphs for material, fittings and price.
    /// </summary>
    public string GetFullConfig()
    {
        string fullConfig = "Hello, <p>Looks like you have made a great choice in your wardrobes. "
        + "Following are the details of the products you have selected: </p>";

        ProductBehaviour[] leftWallList = Singleton<ConfigManager>.Instance.GetProductListByPlacement(ProductInfo.ProductPlacement.Left, false);
        ProductBehaviour[] frontWallList = Singleton<ConfigManager>.Instance.GetProductListByPlacement(ProductInfo.ProductPlacement.Front, false);
        ProductBehaviour[] rightWallList = Singleton<ConfigManager>.Instance.GetProductListByPlacement(ProductInfo.ProductPlacement.Right, false);

        if (frontWallList.Length > 0)
        {
            // The front wall is ordered by x and the side walls by z, so each table lists sections
            // along its wall.
            Array.Sort(frontWallList, (a, b) => a.transform.localPosition.x.CompareTo(b.transform.localPosition.x));
            fullConfig += "<p>Front Wall: <br>";
            fullConfig += GetWallConfigString(frontWallList) + "<br>";
            fullConfig += "</p>";
        }

        if (leftWallList.Length > 0)
        {
            Array.Sort(leftWallList, (a, b) => a.transform.localPosition.z.CompareTo(b.transform.localPosition.z));
            fullConfig += "<p>Left Wall: <br>";
            // Unlike the front and right walls, no extra line break is added after this table.
            fullConfig += GetWallConfigString(leftWallList);
            fullConfig += "</p>";
        }

        if (rightWallList.Length > 0)
        {
            Array.Sort(rightWallList, (a, b) => a.transform.localPosition.z.CompareTo(b.transform.localPosition.z));
            fullConfig += "<p>Right Wall: <br>";
            fullConfig += GetWallConfigString(rightWallList) + "<br>";
            fullConfig += "</p>";
        }

        // Only the PLPB value gets the first paragraph; the other material gets the plywood text.
        if (Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB)
        {
            fullConfig += string.Format(
            "<p>The internals of wardrobes are built with PLPB and the shutters and side panels are built with MDF. "
            + "Dressers, Study tables, TV Units and Book shelves are built with MDF.</p>");
        }
        else
        {
            fullConfig += string.Format(
            "<p>The internals and side panels of wardrobes are built with commercial plywood and the shutters are built with MDF. "
            + "The back panel is built with PLPB. Dressers, Study tables, TV Units and Book shelves are built with commercial plywood.</p>");
        }

        // Enum names use underscores, so HEB_SLIM becomes "HEB SLIM" before the case change.
        string handleTypeStr = Singleton<ConfigManager>.Instance.GlobalHandleType.ToString().Replace("_", " ");
        handleTypeStr = NorvanorUtil.ToCamel(handleTypeStr);
        string channelType = Singleton<ConfigManager>.Instance.IsChannelsSelected ? "soft closing" : "normal";
        string hingeType = Singleton<ConfigManager>.Instance.IsHingesSelected ? "soft closing" : "normal";
        fullConfig += string.Format(
        "<p>You have chosen {0} handles with {1} channels and {2} hinges.</p>",
        handleTypeStr, channelType, hingeType);

        // The custom pattern has no decimal point, so the price is rounded to a whole number. The
        // commas turn on digit grouping, with group sizes taken from the current culture.
        fullConfig += string.Format(
        "<p>The price of your selection is Rs. {0:#,##,###}.</p>",
        Singleton<UsPriceCalculator>.Instance.TotalPrice);

        fullConfig += string.Format(
        "<p>If you have any questions, please give us a call at +91 00000 00000.</p>");

        fullConfig += string.Format(
        "<p>Thanks,<br>");

        fullConfig += string.Format(
        "The Homestead Furnishings Team</p>");

        return fullConfig;
    }

    /// <summary>
    /// Set by GetWallConfigString and reset at the start of each call, so after GetFullConfig it
    /// reflects only the last wall written.
    /// </summary>
    public bool SlidingWardrobeFound
    {
        get;
        set;
    }

    /// <summary>
    /// Writes one HTML table row per listed section, using each product's ToString text. Callers
    /// pass the list already sorted.
    /// </summary>
    protected string GetWallConfigString(ProductBehaviour[] sectionList)
    {
        SlidingWardrobeFound = false;

        string returnString = string.Empty;
        returnString += "<table border=\"1\" style=\"width:100%\">";
        returnString += "<th> Family </th> <th> Height </th> <th> Loft Height </th> <th> Width </th> <th> Depth </th> <th> Finish </th> <th> Additional Shelves </th> <th> Mirrored Shutters </th> </tr>";
        foreach (ProductBehaviour product in sectionList)
        {
            // Lofts, corner wardrobe lofts and wall units get no row of their own. Hanging lofts
            // are not in this list, so they do get rows.
            if (product.Info.Family == ProductInfo.ProductFamily.Loft
            || product.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft
            || product.Info.Family == ProductInfo.ProductFamily.WallUnit
            || product.Info.Family == ProductInfo.ProductFamily.StudyWallUnit)
            {
                continue;
            }
            else if (product.Info.Family == ProductInfo.ProductFamily.Wardrobe)
            {
                // Once a sliding wardrobe has been written, every later wardrobe on the wall is
                // skipped, so the sliding run appears as one row.
                if (!SlidingWardrobeFound)
                {
                    returnString += product.ToString();
                }
                else
                {
                    continue;
                }
            }
            else
            {
                returnString += product.ToString();
            }

            // This check runs after the row is added, so the first sliding wardrobe itself is
            // still written.
            if (product.Info.Family == ProductInfo.ProductFamily.Wardrobe)
            {
                if (product.Info.DoorStyle == ProductInfo.DoorType.Sliding && !SlidingWardrobeFound)
                {
                    SlidingWardrobeFound = true;
                }
            }
        }

        returnString += "</table><br>";
        return returnString;
    }
}
