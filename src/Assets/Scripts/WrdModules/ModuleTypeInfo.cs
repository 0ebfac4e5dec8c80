using UnityEngine;

/// <summary>
/// One module type of ModuleManager's list: its id (ModuleInfo.Id), size in metres and the model to build it from.
/// </summary>
[System.Serializable]
public class ModuleTypeInfo
{
    public string ModuleID;
    /// <summary>
    /// A width of 1.2192 (within 0.001) makes CreateModule give the module double doors.
    /// </summary>
    public float Width;
    public float Height;
    public GameObject ModelObj;
}
