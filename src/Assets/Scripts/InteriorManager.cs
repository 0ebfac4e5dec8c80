/*
 * Chooses the interior meshes for a module. ComputeInteriors maps the module type's height to a
 * ModuleHeight bucket, finds the inspector entry with that height and the module's double-door
 * flag, and stores that entry's meshes; a null module clears the stored meshes.
 */
using UnityEngine;

public class InteriorManager : Singleton<InteriorManager>
{

	[SerializeField]
	protected	InteriorTypeInfo[]	m_interiorTypeInfoList;
    public InteriorMeshData[] curInteriorMeshData;

    public void ComputeInteriors(ModuleBehaviour mb)
    {
        if (mb == null)
        {
            curInteriorMeshData = null;
            return;
        }

		ModuleTypeInfo mti = Singleton<ModuleManager>.Instance.GetModuleTypeInfo(mb.Info);
		// A height equal to 2.1336f maps to One, one equal to 2.4384f maps to Two, and every other
		// value maps to Three.
		ModuleHeight mh = mti.Height == 2.1336f ? ModuleHeight.One : mti.Height == 2.4384f ? ModuleHeight.Two : ModuleHeight.Three;

        bool IsDoubleDoor = mb.Info.DoubleDoor;

		InteriorTypeInfo sit = System.Array.Find(m_interiorTypeInfoList, x => x.height == mh && x.doubleDoor == IsDoubleDoor);
        curInteriorMeshData =  sit.interiorMeshData;
        Debug.Log( sit.interiorMeshData.Length );

    }
}
