/*
 * Describes one configurable furniture product: its family, door style, placement, size, finishes,
 * mirror flags and linked top or loft pieces, and the class is marked serializable. Width and
 * Depth are stored on the instance, but Height is read from and written to shared ConfigManager
 * settings chosen by family, so every product in the same height group sees the same value. Finish
 * strings are split once, when assigned, into a family part and a finish part that the read-only
 * accessors and the mirror rules then use.
 */
using UnityEngine;
using System;

[Serializable]
public class ProductInfo
{
    public enum ProductFamily
    {
        Wardrobe,
        Bookshelf,
        Dresser,
        Studytable,
        KidsWardrobe,
        Loft,
        HangingLoft,
        CornerWardrobe,
        CornerWardrobeLoft,
		BaseTVUnit,
        WallUnit,
        StudyWallUnit
    }
    
    public enum ProductPosition
    {
        Top,
        Bottom
    }

    public enum DoorType
    {
        Swinging,
        Sliding,
        NONE
    }

    public enum ProductPlacement
    {
        Left,
        Front,
        Right
    }

    public enum SlidingDoorPosition
    {
        Left,
        Right,
        Third
    }
    
    //Visual Elements
    public ProductFamily Family;
    public DoorType DoorStyle;
    public ProductPosition Position;
    public ProductPlacement Placement;
    public SlidingDoorPosition SlidingDoorPos;
    public float Width;
    public float Depth;
    public bool TwoDoor;
    public bool HandleOnLeft;
    protected string m_Finish, m_FinishOnly, m_FinishFamily;
    protected string m_Finish2, m_FinishOnly2, m_FinishFamily2;

    public int InteriorIndex;
    public int OptionNum;
    protected bool hasLeftMirror;
    protected bool hasRightMirror;

    public float[][] AdtnlShelvesPositions;

    public ProductInfo TopObj;
    public ProductInfo LoftObj;


    /// <summary>
    /// Assigning Height here writes the shared ConfigManager height for this family's group,
    /// changing it for all products in that group. Depth is copied from the current config only
    /// once, at construction. Finish is set through its property so that the family and finish
    /// parts are split right away.
    /// </summary>
    public ProductInfo(ProductFamily family, ProductPosition position, DoorType doorStyle, float width, float height, bool twoDoor, bool handleOnLeft, string finish = "Ross~Champagne", int interiorIndex = 0)
    {
        Family = family;
        Position = position;
        DoorStyle = doorStyle;
        Width = width;
        Height = height;
        Depth = ConfigManager.Instance.CurrentDepth;
        TwoDoor = twoDoor;
        HandleOnLeft = handleOnLeft;
        Finish = finish;
        InteriorIndex = interiorIndex;
    }

    public string Type
    {
        get
        {
            return Family.ToString();
        }
    }

    /// <summary>
    /// Loft, HangingLoft and CornerWardrobeLoft share the top-section height; BaseTVUnit and
    /// WallUnit each have their own; every other family uses the bottom-section height.
    /// </summary>
    public float Height
	{
		get
		{
            if(Family == ProductFamily.Loft  || Family == ProductFamily.HangingLoft  || Family == ProductFamily.CornerWardrobeLoft)
                return ConfigManager.Instance.TopSectionHeight;
		    if(Family == ProductFamily.BaseTVUnit)
                return ConfigManager.Instance.TVUnitHeight;
            if(Family == ProductFamily.WallUnit)
                return ConfigManager.Instance.WallUnitHeight;

            return ConfigManager.Instance.BottomSectionHeight;
		}
        // The setter mirrors the getter's family grouping, so a value set here is what the getter
        // later returns, unless another product in the same group overwrites it.
        set
        {
            if(Family == ProductFamily.Loft  || Family == ProductFamily.HangingLoft  || Family == ProductFamily.CornerWardrobeLoft)
                ConfigManager.Instance.TopSectionHeight = value;
            else if(Family == ProductFamily.BaseTVUnit)
                ConfigManager.Instance.TVUnitHeight = value;
            else if(Family == ProductFamily.WallUnit)
                ConfigManager.Instance.WallUnitHeight = value;
            else
                ConfigManager.Instance.BottomSectionHeight = value;
        }
	}
	
	public float WidthInInches
	{
		get
		{
            // Width is kept in the config's working unit and converted on every read, so it
            // follows later changes to that conversion.
            return ConfigManager.Instance.GetEquivalentValueInInches (Width);
		}
	}
	
	public string Finish
	{
		get
		{
            return m_Finish;
        }
        // A null value throws on Split. Text before the first separator becomes FinishFamily; text
        // after it becomes FinishOnly. With no separator, FinishFamily is the whole string and
        // FinishOnly is empty. Parts after a second separator are dropped.
        set
        {
            m_Finish = value;
            string[] splittedItem = m_Finish.Split(ConfigManager.FINISH_SEP);
            m_FinishFamily = splittedItem[0];
            if(splittedItem.Length>1)
                m_FinishOnly = splittedItem[1];
            else
                m_FinishOnly = string.Empty;
        }
    }

    public string FinishOnly
    {
        get
        {
            return m_FinishOnly;
        }
    }

    public string FinishFamily
    {
        get
        {
            return m_FinishFamily;
        }
    }

    /// <summary>
    /// Works like Finish, but nothing in this class sets it, so Finish2, FinishOnly2 and
    /// FinishFamily2 stay null until a caller assigns Finish2.
    /// </summary>
    public string Finish2
    {
        get
        {
            return m_Finish2;
        }
        set
        {
            m_Finish2 = value;
            string[] splittedItem = m_Finish2.Split(ConfigManager.FINISH_SEP);
            m_FinishFamily2 = splittedItem[0];
            if(splittedItem.Length>1)
                m_FinishOnly2 = splittedItem[1];
            else
                m_FinishOnly2 = string.Empty;
        }
    }

    public string FinishOnly2
    {
        get
        {
            return m_FinishOnly2;
        }
    }

    public string FinishFamily2
    {
        get
        {
            return m_FinishFamily2;
        }
    }
	
    public override string ToString()
    {
        // The placeholders are numbered out of argument order: {5} is Family, and WidthInInches
        // fills {1}.
        return string.Format("ProductInfo: Family:{5}, Height:{0}mm, Width:{1}\", Finish:{2}, Depth:{3}mm, InteriorIndex={4}",Height,WidthInInches,Finish,Depth,InteriorIndex,Family);
    }

    /// <summary>
    /// For the two finish families named here, the getter reports false whatever was stored. The
    /// stored flag is kept, so it shows again if Finish changes to another family.
    /// </summary>
    public bool HasLeftMirror
    {
        get
        {
            if(FinishFamily == "Bonneville" || FinishFamily == "MacKenzie")
                return false;
            else
                return hasLeftMirror;
        }
        set
        {
            hasLeftMirror = value;
        }
    }

    /// <summary>
    /// Follows the same finish-family rule as HasLeftMirror.
    /// </summary>
    public bool HasRightMirror
    {
        get
        {
            if(FinishFamily == "Bonneville" || FinishFamily == "MacKenzie")
                return false;
            else
                return hasRightMirror;
        }
        set
        {
            hasRightMirror = value;
        }
    }
}
