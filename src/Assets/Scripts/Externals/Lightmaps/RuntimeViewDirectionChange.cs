using UnityEngine;

/// <summary>
/// Runs in edit mode too, and writes to sharedMaterial, so every renderer using that material sees
/// the change.
/// </summary>
[ExecuteInEditMode]
public class RuntimeViewDirectionChange : MonoBehaviour {

    public ReflectionProbe reflectionProbe;

	void Update () {

        //Calculate probe bounding box min max positions
        Vector3 s = reflectionProbe.size;
        Vector3 p = reflectionProbe.transform.position;
        // Box is centred on the probe transform; its center offset is not applied. Size (2,2,2) at
        // (0,1,0) gives min (-1,0,-1), max (1,2,1).
        Vector3 p0 = p - (s / 2.0f); //min
        Vector3 p1 = p + (s / 2.0f); // max

        //Pass this info to shader
        gameObject.GetComponent<MeshRenderer>().sharedMaterial.SetVector("_BBoxMin", p0);
        gameObject.GetComponent<MeshRenderer>().sharedMaterial.SetVector("_BBoxMax", p1);
        gameObject.GetComponent<MeshRenderer>().sharedMaterial.SetVector("_EnviCubeMapPos", p);
	}
}
