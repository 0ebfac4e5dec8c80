/*
 * Tracks the modules under one parent so that when one of them opens its door, ModuleOpenedDoor
 * closes the doors of every other registered module.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModuleParent : MonoBehaviour
{
    private List<ModuleBehaviour> m_modules;

    private void Awake()
    {
        // The list is created in Awake, so AddModule and RemoveModule must not run before this
        // object has awakened.
        m_modules = new List<ModuleBehaviour>();
    }

    public void AddModule(ModuleBehaviour mb)
    {
        // Duplicates are rejected with a log message, so each module appears at most once;
        // RemoveModule returns false for a module that isn't listed.
        if (m_modules.Contains(mb))
        {
            Debug.Log("Module already added to module parent");
            return;
        }
        m_modules.Add(mb);
    }

    public bool RemoveModule(ModuleBehaviour mb)
    {
        return m_modules.Remove(mb);
    }

    public void ModuleOpenedDoor(ModuleBehaviour mb)
    {
        foreach (ModuleBehaviour tempMb in m_modules)
        {
            if (tempMb != mb)
            {
                tempMb.CloseDoor();
            }
        }
    }
}
