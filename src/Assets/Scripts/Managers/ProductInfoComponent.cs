/*
 * Holds product settings entered in the Unity inspector on a scene object, and exposes them
 * through read-only properties for other scripts. Unlike ProductInfo, Height is a value stored on
 * this component and is not tied to ConfigManager.
 */
using UnityEngine;

public class ProductInfoComponent : MonoBehaviour {

	[SerializeField]
	protected ProductInfo.ProductFamily m_Family;
	[SerializeField]
	protected ProductInfo.ProductPosition m_Position;
	[SerializeField]
	protected float m_Width;
	[SerializeField]
	protected float m_Height;
    [SerializeField]
    protected ProductInfo.DoorType m_DoorStyle;
    [SerializeField]
    protected bool m_TwoDoor;
    [SerializeField]
    protected bool m_HandleOnLeft;
    /// <summary>
    /// Model to show for this product. It is only returned by ModelObject and never checked here,
    /// so it may be null if left unassigned in the inspector.
    /// </summary>
    [SerializeField]
    protected GameObject m_ModelObject;

    public ProductInfo.ProductFamily Family {
        get{ return m_Family; }
    }

    public ProductInfo.ProductPosition Position {
        get{ return m_Position; }
    }

    public ProductInfo.DoorType DoorStyle {
        get{ return m_DoorStyle; }
    }

	public float Width
	{
		get{ return m_Width; }
	}
	
	public float Height
	{
		get{ return m_Height; }
	}

    public bool TwoDoor {
        get{ return m_TwoDoor; }
    }

    public bool HandleOnLeft {
        get{ return m_HandleOnLeft; }
    }

    public GameObject ModelObject {
        get{ return m_ModelObject; }
    }
}
