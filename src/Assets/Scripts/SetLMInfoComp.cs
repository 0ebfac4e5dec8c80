/*
 * Holds an m_VillaType string plus day and night LmInfoComp references; Awake logs an error when
 * the two references are equal, which includes both being unset.
 */
using UnityEngine;

public class SetLMInfoComp : MonoBehaviour
{
    [SerializeField]
    private string m_VillaType;

    [SerializeField]
    private LmInfoComp m_DayInfo;

    [SerializeField]
    private LmInfoComp m_NightInfo;

    private void Awake()
    {
        if (m_DayInfo == m_NightInfo)
        {
            Debug.LogError(gameObject.name + " has the same both LMInfoComp");
        }
    }
}
