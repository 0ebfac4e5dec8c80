/*
 * Serializable description of one module type: id, width, height in feet, door type, price,
 * double-door flag, top or bottom position and icon. The values come from the inspector through
 * the serialized fields or from the constructor. Door is the only property that outside code can
 * change afterwards; the other setters are protected.
 */
using UnityEngine;

[System.Serializable]
public class ModuleInfo
{
    public enum DoorType { Swivel, Slide, Draw, NONE };
    public enum PosType {Bottom, Top};
    public enum SideType { Front, Back, Right, Left };

    [SerializeField]
    protected string m_Id;
    [SerializeField]
    protected float m_Width;
    [SerializeField]
    protected float m_HeightInFt;
    [SerializeField]
    protected DoorType m_Door;
    [SerializeField]
    protected float m_Price;
    [SerializeField]
    protected bool m_DoubleDoor;
    [SerializeField]
    protected PosType m_Pos;
    [SerializeField]
    protected Sprite m_Icon;

    /// <summary>
    /// HeightInFt and Icon are not set here, so they stay 0 and null; pos 0 is PosType.Bottom.
    /// </summary>
    public ModuleInfo(string id, float width = 2f, DoorType doorType = DoorType.Slide, float price = 7000, bool doubleDoor = false, PosType pos = 0)
    {
        Id = id;
        Width = width;
        Door = doorType;
        Price = price;
        DoubleDoor = doubleDoor;
        Pos = pos;
    }

    #region "Properties"
    public string Id
    {
        get { return m_Id; }
        protected set { m_Id = value; }
    }

    public float Width
    {
        get { return m_Width; }
        protected set { m_Width = value; }
    }

    public float HeightInFt
    {
        get { return m_HeightInFt; }
        protected set { m_HeightInFt = value; }
    }

    public DoorType Door
    {
        get { return m_Door; }
        set { m_Door = value; }
    }

    public float Price
    {
        get { return m_Price; }
        protected set { m_Price = value; }
    }

    public bool DoubleDoor
    {
        get { return m_DoubleDoor; }
        protected set { m_DoubleDoor = value; }
    }

    public PosType Pos
    {
        get { return m_Pos; }
        protected set { m_Pos = value; }
    }

    public Sprite Icon
    {
        get
        {
            return m_Icon;
        }
        protected set { m_Icon = value; }
    }
    #endregion
}
