// Desc: Store lightmapped object details
using UnityEngine;

/// <summary>
/// Read-only holder for values set in the Inspector; nothing in this class changes them at runtime,
/// so edits belong on the serialized fields.
/// </summary>
public class LightmapDetails : MonoBehaviour
{
    [SerializeField] protected GameObject m_LightmappedObj;
    [SerializeField] protected float m_LmHeight;
    [SerializeField] protected float m_LmDepth;

    /**
	 * Getter reference for lightmapped gameobject
	 **/
    public GameObject LightmappedObj
    {
        get
        {
            return m_LightmappedObj;
        }
    }

    /**
	 * Getter reference for lightmap height
	 **/
    public float LmHeight
    {
        get
        {
            return m_LmHeight;
        }
    }

    /**
	 * Getter reference for lightmap depth
	 **/
    public float LmDepth
    {
        get
        {
            return m_LmDepth;
        }
    }
}
