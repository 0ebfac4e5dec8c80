// Desc: Manage orbit to while in plan mode for products and rooms

using UnityEngine;

/// <summary>
/// Switches the camera between a free orbit, limited around the current wall view, and the pose it
/// had before orbiting started.
/// </summary>
public class OrbitCameraManager : Singleton<OrbitCameraManager>
{
    [SerializeField] protected float m_LeftRotationAngle;
    [SerializeField] protected float m_FrontRotationAngle;
    [SerializeField] protected float m_RightRotationAngle;

    [SerializeField] protected Transform m_LeftViewTarget;   //For left wall camera 
    [SerializeField] protected Transform m_FrontViewTarget;  //For front wall camera 
    [SerializeField] protected Transform m_RightViewTarget;  //For right wall camera 

    //Helper variables
    private OrbitCam _cam;
    private OrbitCamKeys _camKeys;
    private OrbitCamMouse _camMouse;
    private Vector3 _pos;
    private Vector3 _rot;
    private float _tilt;
    private float _dist;
    private float _rotation;

    /**
	 * Store reference of cam script and current orbit parameters 
	 */
    private void Start()
    {
        // These components must sit on the same GameObject; a missing one gives null here and
        // fails later.
        _cam = GetComponent<OrbitCam>();
        _camKeys = GetComponent<OrbitCamKeys>();
        _camMouse = GetComponent<OrbitCamMouse>();

        _tilt = _cam.Tilt;
        _dist = _cam.Distance;
        _rotation = _cam.Rotation;

        _pos = transform.position;
        _rot = transform.rotation.eulerAngles;
    }

    /**
	 * Enable/Disable cam script with key and mouse events
     * @Param - bool if script should enable or disable
	 */
    private void EnableOrbitCam(bool enable)
    {
        _cam.enabled = enable;
        _camKeys.enabled = enable;
        _camMouse.enabled = enable;
    }

    /**
	 * Callback from the cam translation animation that enables cam scripts
	 */
    private void TweenEndStart()
    {
        EnableOrbitCam(true);
    }

    /**
	 * Callback to start orbit on the current room facing
     * @Param - (Optional) target the cam should focus on
	 */
    public void StartOrbitCam(Transform target = null)
    {
        if (target)
        {
            _cam.Target = target;
        }
        else
        {
            _cam.Target = m_FrontViewTarget;
        }
        // This pose is saved so that StopOrbitCam can tween back to it.
        _pos = transform.position;
        _rot = transform.rotation.eulerAngles;

        if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Left)
        {
            _cam.Target = target ? target : m_LeftViewTarget;
            _rotation = m_LeftRotationAngle;
            // Rotation is allowed ± GetRotationAngle around the facing's base angle. A base of 90
            // and an angle of 30 give 60 to 120.
            _cam.MinRotation = m_LeftRotationAngle - Singleton<RoomResize>.Instance.GetRotationAngle();
            _cam.MaxRotation = m_LeftRotationAngle + Singleton<RoomResize>.Instance.GetRotationAngle();
           
        }
        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Front)
        {
            _cam.Target = target ? target : m_FrontViewTarget;
            _rotation = m_FrontRotationAngle;
            _cam.MinRotation = m_FrontRotationAngle - Singleton<RoomResize>.Instance.GetRotationAngle();
            _cam.MaxRotation = m_FrontRotationAngle + Singleton<RoomResize>.Instance.GetRotationAngle();
        }
        else if (Singleton<RoomResize>.Instance.CameraFacing == RoomResize.CamFacing.Right)
        {
            _cam.Target = target ? target : m_RightViewTarget;
            _rotation = m_RightRotationAngle;
            _cam.MinRotation = m_RightRotationAngle - Singleton<RoomResize>.Instance.GetRotationAngle();
            _cam.MaxRotation = m_RightRotationAngle + Singleton<RoomResize>.Instance.GetRotationAngle();
        }
        
        _cam.MaxDistance = Singleton<RoomResize>.Instance.GetViewMaxDistance();
		// Orbit starts at 90% of the maximum distance, but never closer than MinDistance. A max of
		// 10 gives 9; with MinDistance 12 it gives 12.
		float distOrbit = _cam.MaxDistance * .9f;
        _dist = (distOrbit < _cam.MinDistance) ? _cam.MinDistance : distOrbit;
        _cam.MinTilt = -Singleton<RoomResize>.Instance.GetTiltAngle();
        _cam.MaxTilt = Singleton<RoomResize>.Instance.GetTiltAngle();
		// SnapTo sets the orbit pose so GetPosition and GetRotation can supply the tween end
		// values.
		_cam.SnapTo(_dist, _rotation, _tilt);
        if (_cam.Target != null)
        {
            // iTween calls "TweenEndStart" by name, so renaming that method breaks it. The orbit
            // scripts stay off until the tween ends, so they do not fight the move. Without a
            // target no tween runs and they are not re-enabled here.
            iTween.MoveTo(gameObject, iTween.Hash("position", _cam.GetPosition(), "time", 1f, "oncomplete", "TweenEndStart"));
            iTween.RotateTo(gameObject, iTween.Hash("rotation", _cam.GetRotation().eulerAngles, "time", 1f));
        }
    }

    /**
	 * Callback to stop orbit on the current room facing
	 */
    public void StopOrbitCam()
    {
        _cam.Target = null;
        // The scripts are disabled before tweening back, so input cannot move the camera during
        // the return.
        EnableOrbitCam(false);
        _cam.SnapTo(_dist, _rotation, _tilt);
        iTween.MoveTo(gameObject, iTween.Hash("position", _pos, "time", 1f));
        iTween.RotateTo(gameObject, iTween.Hash("rotation", _rot, "time", 1f));
    }
    
}
