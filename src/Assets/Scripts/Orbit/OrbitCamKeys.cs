using UnityEngine;

// Keyboard control of the OrbitCam on the same object: left/right arrows swing it around its target,
// up/down arrows raise and lower it, at the given degrees per second.
[RequireComponent(typeof(OrbitCam))]
public class OrbitCamKeys : MonoBehaviour
{
    [SerializeField] protected float m_RotationSpeed = 60f;
    [SerializeField] protected float m_TiltSpeed = 30f;

    private OrbitCam _cam;

    private void Start()
    {
        _cam = GetComponent<OrbitCam>();
    }

    private void Update()
    {
        float rotation = 0f;
        float tilt = 0f;
        if (Input.GetKey(KeyCode.LeftArrow)) rotation -= 1f;
        if (Input.GetKey(KeyCode.RightArrow)) rotation += 1f;
        if (Input.GetKey(KeyCode.DownArrow)) tilt -= 1f;
        if (Input.GetKey(KeyCode.UpArrow)) tilt += 1f;
        if (rotation != 0f || tilt != 0f)
        {
            _cam.Turn(rotation * m_RotationSpeed * Time.deltaTime, tilt * m_TiltSpeed * Time.deltaTime);
        }
    }
}
