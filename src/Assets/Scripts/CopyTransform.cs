/*
 * Makes this object follow another's world position and, unless limited to position, its rotation,
 * in edit mode too. Scale is not copied.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CopyTransform : MonoBehaviour
{
    [SerializeField]
    protected Transform m_CopyFrom;
    [SerializeField]
    protected bool m_OnlyPosition;

    protected void LateUpdate()
    {
        if (m_CopyFrom == null)
        {
            return;
        }

        transform.position = m_CopyFrom.position;
        if (!m_OnlyPosition)
        {
            transform.rotation = m_CopyFrom.rotation;
        }
    }
}
