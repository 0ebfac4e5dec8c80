/*
 * Spins its object about the local z axis by m_RotationDamp degrees per second, independent of
 * frame rate.
 */
using UnityEngine;

public class RotateLoadingIcon : MonoBehaviour {
	[SerializeField] protected float m_RotationDamp;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 newEulerAngles = transform.localEulerAngles;
		newEulerAngles.z += (m_RotationDamp * Time.deltaTime);
		transform.localEulerAngles = newEulerAngles;
	}
}
