using UnityEngine;

/// <summary>
/// The room of the Modules scene: floor and walls sized from the room's width and length in feet
/// (centred on the floor), the wall parents that hold the modules, the resize arrows (ArrowHandler)
/// and the camera spots of the front and side views.
/// </summary>
public class ResizeRoom : Singleton<ResizeRoom>
{
    public enum Direction { left, right, front, back }

    [SerializeField]
    protected Transform m_Floor;
    [SerializeField]
    protected Transform m_FrontWall;
    [SerializeField]
    protected Transform m_LeftWall;
    [SerializeField]
    protected Transform m_RightWall;
    [SerializeField]
    protected Transform m_FrontWallParent;
    [SerializeField]
    protected Transform m_RightWallParent;
    [SerializeField]
    protected Transform m_CameraDefault;
    [SerializeField]
    protected Transform m_CameraLeft;
    [SerializeField]
    protected GameObject m_Arrows;
    [SerializeField]
    protected Transform m_ArrowLeft;
    [SerializeField]
    protected Transform m_ArrowRight;
    [SerializeField]
    protected Transform m_ArrowBack;
    [SerializeField]
    protected float m_MinSize;      // feet
    [SerializeField]
    protected float m_MaxSize;      // feet
    [SerializeField]
    protected float m_NewWidth;     // feet
    [SerializeField]
    protected float m_NewLength;    // feet

    protected bool _isResizing;
    protected float _savedWidth;
    protected float _savedLength;

    public bool IsResizing { get { return _isResizing; } }

    // metres to feet
    public float FeetConverter { get { return 1f / 0.3048f; } }

    public float NewWidth
    {
        get { return m_NewWidth; }
        set { m_NewWidth = value; }
    }

    public float NewLength
    {
        get { return m_NewLength; }
        set { m_NewLength = value; }
    }

    // inside the walls, in metres
    public float RoomWidth { get { return m_Floor.localScale.x; } }
    public float RoomLength { get { return m_Floor.localScale.z; } }

    public Transform CameraDefault { get { return m_CameraDefault; } }
    public Transform CameraLeft { get { return m_CameraLeft; } }

    void Start()
    {
        UpdateSize();
    }

    /// <summary>
    /// The resize arrows are shown only while resizing.
    /// </summary>
    public void Resize(bool resize)
    {
        _isResizing = resize;
        m_Arrows.SetActive(resize);
    }

    /// <summary>
    /// FixSize goes back to these values, so this needs to run before a drag starts.
    /// </summary>
    public void SaveCurrentDimensions()
    {
        _savedWidth = m_NewWidth;
        _savedLength = m_NewLength;
    }

    // position: the dragged arrow's world x (left, right) or z (front, back); its wall follows it
    public void UpdateSize(Direction direction, float position)
    {
        // The arrow sits half a room from the floor's centre, hence the ×2. Abs makes the left and
        // right arrows (and front and back) agree. Example: 1.5 m from the centre gives 3 m ×
        // 3.2808 ≈ 9.84 ft, which is then clamped to m_MinSize..m_MaxSize.
        if (direction == Direction.left || direction == Direction.right)
            m_NewWidth = Mathf.Clamp(Mathf.Abs(position - m_Floor.position.x) * 2f * FeetConverter, m_MinSize, m_MaxSize);
        else
            m_NewLength = Mathf.Clamp(Mathf.Abs(position - m_Floor.position.z) * 2f * FeetConverter, m_MinSize, m_MaxSize);

        UpdateSize();
    }

    // end of a drag: a room too small for the modules on its walls goes back to its size before the drag
    public void FixSize()
    {
        // This runs after the drag has already applied the new size, so RoomWidth and RoomLength
        // are the new floor. Only a failing check restores the saved size and rebuilds.
        if (Mathf.Max(Singleton<ConfigurationManager>.Instance.TotalWidthFrontTop, Singleton<ConfigurationManager>.Instance.TotalWidthFrontBottom) > RoomWidth ||
            Mathf.Max(Singleton<ConfigurationManager>.Instance.TotalWidthRightTop, Singleton<ConfigurationManager>.Instance.TotalWidthRightBottom) > RoomLength)
        {
            Debug.Log("Invalid Size");
            m_NewWidth = _savedWidth;
            m_NewLength = _savedLength;
            UpdateSize();
        }
    }

    public void UpdateSize()
    {
        // Feet back to metres: 10 ft / 3.2808 ≈ 3.048 m.
        float width = m_NewWidth / FeetConverter;
        float length = m_NewLength / FeetConverter;
        // The front wall's depth is used as the thickness of all three walls.
        float wallThickness = m_FrontWall.localScale.z;
        Debug.Log("New width : " + m_NewWidth + " ft and new length : " + m_NewLength + " ft");

        m_Floor.localScale = new Vector3(width, m_Floor.localScale.y, length);
        // Walls run one thickness past the floor at each end so the corners close. A 3 m floor
        // with 0.1 m walls gets a 3.2 m front wall.
        m_FrontWall.localScale = new Vector3(width + wallThickness * 2f, m_FrontWall.localScale.y, wallThickness);
        m_LeftWall.localScale = new Vector3(wallThickness, m_LeftWall.localScale.y, length + wallThickness * 2f);
        m_RightWall.localScale = new Vector3(wallThickness, m_RightWall.localScale.y, length + wallThickness * 2f);
        // Each wall's centre sits half a thickness beyond the floor edge, so its inner face lies
        // on that edge.
        m_FrontWall.localPosition = new Vector3(0f, m_FrontWall.localPosition.y, (length + wallThickness) * 0.5f);
        m_LeftWall.localPosition = new Vector3(-(width + wallThickness) * 0.5f, m_LeftWall.localPosition.y, 0f);
        m_RightWall.localPosition = new Vector3((width + wallThickness) * 0.5f, m_RightWall.localPosition.y, 0f);

        // the modules stand along the inner faces of the front and right walls
        m_FrontWallParent.localPosition = new Vector3(0f, m_FrontWallParent.localPosition.y, length * 0.5f);
        m_RightWallParent.localPosition = new Vector3(width * 0.5f, m_RightWallParent.localPosition.y, 0f);

        // the resize arrows stay on the edges of the floor
        m_ArrowLeft.localPosition = new Vector3(-width * 0.5f, m_ArrowLeft.localPosition.y, 0f);
        m_ArrowRight.localPosition = new Vector3(width * 0.5f, m_ArrowRight.localPosition.y, 0f);
        m_ArrowBack.localPosition = new Vector3(0f, m_ArrowBack.localPosition.y, -length * 0.5f);

        // Rearranges on every call, including each step of a drag.
        Singleton<ModuleArranger>.Instance.Arrange(null, false);
    }
}
