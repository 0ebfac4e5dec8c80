using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Opens and closes one or two door leaves with one-second iTween moves or rotations; the right
/// leaf is shown only for double doors.
/// </summary>
public class DoorBehaviour : MonoBehaviour {

    [SerializeField]
    public GameObject m_DoorObjL;
    [SerializeField]
    protected GameObject m_DoorObjR;

    [SerializeField]
    protected List<Material> m_ModifiableMaterialList;  // materials available for color change

    #region private vars
    protected ModuleInfo.DoorType m_DoorType;

    protected Texture2D _accesoryTexture = null;    // stored copy of the wall's current texture
    protected bool _doubleDoor = false;      // is this a double door?
    protected bool _doorOpen = false;           // tracker var to know if the door is open
    protected bool _slideDoor = false;       // is this a slide door?
    protected bool _isLoft;
    protected float _slideAmt = 0;

    // lightmapping vars
    protected LmInfoComp _interiorLmInfo = null; // lightmap info component for indexing back to the central lightmaps array
    protected LmInfoComp _interiorLmInfoWithAccesories = null; // lightmap info of the component with accesories
    protected LmInfoComp _loftLightmapInfo = null; // lightmap info of the loft floor/ceiling

    protected LmInfoComp _accessoryLightmapInfo = null; // lightmap info of the accessory cap

    int _loftHeight = 1;

    Vector3 _defaultDoorLPosition;

    [HideInInspector]
    public float m_defaultDoorWidth=0;

    #endregion

    #region public interface

    /// <summary>
    /// property to access the materials list from the module configs
    /// </summary>
    public List<Material> ModifiableMaterialsList {
        get { return m_ModifiableMaterialList; }
        set { m_ModifiableMaterialList = value; }
    }

    /// <summary>
    /// Property to access the door type from configs 
    /// </summary>
    public ModuleInfo.DoorType DoorType {
        get { return m_DoorType; }
        set { m_DoorType = value; }
    }

    public int SetLoftHeight {
        set {
            _loftHeight = value;
            if (value == 1) {
            }
            else if (value == 2) {
            }
        }
    }

    public bool IsLoft {
        set {
            _isLoft = value;
        }
    }

    /// <summary>
    /// Switch between single and double door
    /// </summary>
    public bool DoubleDoor {
        get { return _doubleDoor; }
        set {
            _doubleDoor = value;
            m_DoorObjR.SetActive(_doubleDoor);
			// This setter reads _isLoft, so IsLoft must be set before DoubleDoor. A double door
			// that is not a loft keeps its current x.
			if (!_doubleDoor && !_isLoft) {
				Vector3 pos =  m_DoorObjL.transform.localPosition;
				pos.x = 0.3f;
				m_DoorObjL.transform.localPosition = pos;
			}
			if (_isLoft) {
				if (_doubleDoor) {
					Vector3 pos =  m_DoorObjL.transform.localPosition;
					pos.x = 0.6f;
					m_DoorObjL.transform.localPosition = pos;
				}
				else {
					Vector3 pos =  m_DoorObjL.transform.localPosition;
					pos.x = -0f;
					m_DoorObjL.transform.localPosition = pos;
				}
			}
        }
    }

    /// <summary>
    /// Change the opening type
    /// </summary>
    public bool Slide {
        get { return _slideDoor; }
        set {
            if (_slideDoor == value) {  // if the state is the same, return
                return;
            }

            // The door is closed while _slideDoor still holds the old type, so the reset matches
            // how it was opened.
            ForceCloseDoor();   // close the door
            _slideDoor = value; // update the member
            if (!_slideDoor) {
                Vector3 lpos = m_DoorObjL.transform.localPosition;
                lpos.z = -0.303f;
                m_DoorObjL.transform.localPosition = lpos;
            }
            else {
                // This is an exact float comparison, so the 0.01 back offset is applied only when
                // the leaf sits exactly at the hinged depth.
                if (m_DoorObjL.transform.localPosition.z == -0.303f) {
                    m_DoorObjL.transform.localPosition += Vector3.back * 0.01f;
                }
            }
            // This position becomes the rest point that a sliding open moves from and that closing
            // returns to.
            _defaultDoorLPosition = m_DoorObjL.transform.localPosition;
        }
    }

    /// <summary>
    /// Shut the door immediately, w/o going through thr animation
    /// </summary>
    public void ForceCloseDoor() {
        Debug.Log("Foce Closing");
        if (!_doorOpen) {   // if the door is already closed, return
            Debug.Log("Door is not open");
            return;
        }
        _doorOpen = false;  // mark that the door is closed now
        if (_slideDoor) {
            // put the door back in place and ensure it's not moving
            _defaultDoorLPosition.z = -0.303f;
            m_DoorObjL.transform.localPosition = _defaultDoorLPosition;
        } else {
            Debug.Log(m_DoorObjL.transform.rotation + "" + m_DoorObjL.transform.eulerAngles);
            // This sets world rotation, not local. It resets both leaves even when the right leaf
            // is inactive.
            m_DoorObjL.transform.eulerAngles = Vector3.zero;
            m_DoorObjR.transform.eulerAngles = Vector3.zero;
        }
    }

    #endregion

    #region Unity overrides
    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Awake() {
        _doorOpen = false;  // doors are closed by default
    }

    /// <summary>
    /// Use this for late initialization
    /// </summary>
    void Start() {
        // This runs after Awake. The Slide setter later overwrites this rest position.
        _defaultDoorLPosition = m_DoorObjL.transform.localPosition;
    }
    #endregion

    #region IEnumerators

    /// <summary>
    /// open or close the door 
    /// </summary>
    /// <param name="open"></param>
    public void OpenDoor(
        bool open ,
        float slideAmt = 0) {

        // if the door is already open (or closed), return early
        if (_doorOpen == open) {
            // A repeated request for the current state is ignored, so no second tween starts on
            // the same leaf.
            return;
        }
        _doorOpen = open;   // mark that the door is open/closed now

        // The branch follows DoorType, not the Slide flag. The two can disagree if they are set
        // separately.
        if (DoorType == ModuleInfo.DoorType.Slide) {
            iTween.MoveTo(
                m_DoorObjL ,
                iTween.Hash(
                    "position" , open ? _defaultDoorLPosition + new Vector3(-m_defaultDoorWidth * 0.5f , 0 , 0) : _defaultDoorLPosition ,
                    "time" , 1f ,
                    "islocal" , true
                )
            );
        }
        else if (DoorType == ModuleInfo.DoorType.Swivel) {
            // The leaves turn in opposite directions, to +75 and -75 degrees about local z.
            iTween.RotateTo(m_DoorObjL , iTween.Hash("z" , open ? 75f : 0f , "islocal" , true , "time" , 1f));
            if(DoubleDoor)
            iTween.RotateTo(m_DoorObjR , iTween.Hash("z" , open ? -75f : 0f , "islocal" , true , "time" , 1f));
        }
        else if (DoorType == ModuleInfo.DoorType.Draw) {
            // A drawer drops to local y -0.45 when opened and returns to 0.05823857 when closed.
            iTween.MoveTo(m_DoorObjL , iTween.Hash("y" , open ? -0.45f : 0.05823857f , "islocal" , true , "time" , 1f));
            if (DoubleDoor)
                iTween.MoveTo(m_DoorObjR , iTween.Hash("y" , open ? -0.45f : 0.05823857f , "islocal" , true , "time" , 1f));
        }
    }

    public void UpdateDoorOffset(float offset) {
        if (DoubleDoor) {
        }
    }
    #endregion
}
