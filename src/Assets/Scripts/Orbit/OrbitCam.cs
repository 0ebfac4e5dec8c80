using UnityEngine;

// The orbit camera of the 3D view: keeps a rotation (yaw), tilt (pitch) and distance, each clamped to
// the limits that OrbitCameraManager (or OrbitCamManager) sets, and in LateUpdate places its camera at
// target + rotation * (0, 0, -distance), looking at the target. OrbitCamKeys and OrbitCamMouse turn it.
public class OrbitCam : MonoBehaviour
{
    [SerializeField] protected Transform m_Target;
    [SerializeField] protected float m_Distance = 5f;
    [SerializeField] protected float m_MinDistance = 1f;
    [SerializeField] protected float m_MaxDistance = 10f;
    [SerializeField] protected float m_Rotation;
    [SerializeField] protected float m_MinRotation = -45f;
    [SerializeField] protected float m_MaxRotation = 45f;
    [SerializeField] protected float m_Tilt;
    [SerializeField] protected float m_MinTilt = -30f;
    [SerializeField] protected float m_MaxTilt = 30f;

    public Transform Target
    {
        get { return m_Target; }
        set { m_Target = value; }
    }

    public float Distance { get { return m_Distance; } }
    public float Rotation { get { return m_Rotation; } }
    public float Tilt { get { return m_Tilt; } }

    public float MinDistance { get { return m_MinDistance; } }
    public float MaxDistance
    {
        get { return m_MaxDistance; }
        set { m_MaxDistance = value; }
    }
    public float MinRotation { set { m_MinRotation = value; } }
    public float MaxRotation { set { m_MaxRotation = value; } }
    public float MinTilt { set { m_MinTilt = value; } }
    public float MaxTilt { set { m_MaxTilt = value; } }

    /**
     * Set distance, rotation and tilt at once, within their limits
     */
    public void SnapTo(float distance, float rotation, float tilt)
    {
        m_Distance = Mathf.Clamp(distance, m_MinDistance, m_MaxDistance);
        m_Rotation = Mathf.Clamp(rotation, m_MinRotation, m_MaxRotation);
        m_Tilt = Mathf.Clamp(tilt, m_MinTilt, m_MaxTilt);
    }

    /**
     * Turn by the given degrees of rotation and tilt, within their limits (OrbitCamKeys, OrbitCamMouse)
     */
    public void Turn(float rotation, float tilt)
    {
        SnapTo(m_Distance, m_Rotation + rotation, m_Tilt + tilt);
    }

    public Quaternion GetRotation()
    {
        return Quaternion.Euler(m_Tilt, m_Rotation, 0f);
    }

    public Vector3 GetPosition()
    {
        return m_Target.position + GetRotation() * new Vector3(0f, 0f, -m_Distance);
    }

    private void LateUpdate()
    {
        if (m_Target == null)
        {
            return;
        }
        transform.position = GetPosition();
        transform.rotation = GetRotation();
    }
}
