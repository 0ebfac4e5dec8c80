// Desc: Manage orbit of the Modules scene's 3D view around a target or the room's centre, within limits from the room's size (ResizeRoom)

using UnityEngine;

public class OrbitCamManager : Singleton<OrbitCamManager>
{
    [SerializeField] protected float m_RotationMultiplier = 10f;   // degrees the cam may turn each way per metre of room width

    //Helper variables
    private OrbitCam _cam;
    private Behaviour[] _camScripts;   // the cam and its key and mouse controls
    private Vector3 _pos;
    private Vector3 _rot;

    private void Start()
    {
        _cam = GetComponent<OrbitCam>();
        // All three behaviours must be on this object; a missing one makes EnableOrbitCam throw.
        _camScripts = new Behaviour[] { _cam, GetComponent<OrbitCamKeys>(), GetComponent<OrbitCamMouse>() };
    }

    private void EnableOrbitCam(bool enable)
    {
        foreach (Behaviour script in _camScripts)
            script.enabled = enable;
    }

    /**
	 * Callback from the cam translation animation that enables cam scripts
	 */
    private void TweenEndStart()
    {
        EnableOrbitCam(true);
    }

    /**
	 * Callback to start orbit from where the cam stands, keeping its pose
     * @Param - (Optional) target the cam should focus on, else the room's centre
	 */
    public void StartOrbitCam(Transform target = null)
    {
        ResizeRoom room = Singleton<ResizeRoom>.Instance;
        _cam.Target = target ? target : room.transform;
        _pos = transform.position;
        _rot = transform.rotation.eulerAngles;

        // the orbit starts looking from the cam's place at the target: x is the tilt, y the rotation
        Vector3 offset = _pos - _cam.Target.position;
        // Starts the orbit at the angles the cam already has when facing the target, so there is
        // no jump. For example, a 4 m wide room with multiplier 10 allows ±40° around look.y and a
        // tilt of 0–40°.
        Vector3 look = Quaternion.LookRotation(-offset).eulerAngles;
        float angle = room.RoomWidth * m_RotationMultiplier;

        _cam.MinRotation = look.y - angle;
        _cam.MaxRotation = look.y + angle;
        _cam.MinTilt = 0f;
        _cam.MaxTilt = angle;
        // The limit is the room diagonal: a 4 × 5 m room gives about 6.4 m.
        _cam.MaxDistance = new Vector2(room.RoomWidth, room.RoomLength).magnitude;
        _cam.SnapTo(offset.magnitude, look.y, look.x);
        // The cam scripts stay disabled during the move; TweenEndStart turns them on when it
        // completes.
        iTween.MoveTo(gameObject, iTween.Hash("position", _cam.GetPosition(), "time", 1f, "oncomplete", "TweenEndStart"));
        iTween.RotateTo(gameObject, iTween.Hash("rotation", _cam.GetRotation().eulerAngles, "time", 1f));
    }

    /**
	 * Callback to stop orbit and bring the cam back to its pose
	 */
    public void StopOrbitCam()
    {
        // Returns to the pose saved by StartOrbitCam. Before any start, _pos and _rot are zero
        // vectors.
        _cam.Target = null;
        EnableOrbitCam(false);
        iTween.MoveTo(gameObject, iTween.Hash("position", _pos, "time", 1f));
        iTween.RotateTo(gameObject, iTween.Hash("rotation", _rot, "time", 1f));
    }
}
