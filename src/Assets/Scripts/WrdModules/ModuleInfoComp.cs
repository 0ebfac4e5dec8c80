/*
 * Holds an inspector-edited ModuleInfo that ModuleManager gathers during Awake.
 */
using UnityEngine;


public class ModuleInfoComp : MonoBehaviour
{
    [SerializeField]
    protected ModuleInfo m_ModuleInfo;

    public ModuleInfo ModInfo
    {
        get { return m_ModuleInfo; }
    }
}
