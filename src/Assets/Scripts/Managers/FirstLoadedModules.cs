/*
 * On Start, asks the module manager to create one module for each non-null listed entry.
 */
using UnityEngine;

public class FirstLoadedModules : MonoBehaviour {

	[SerializeField]
	protected ModuleInfoComp[] m_ModuleList;

	// Use this for initialization
	void Start () {
		
		foreach(ModuleInfoComp module in m_ModuleList) {
			if(module != null) {
				Singleton<ModuleManager>.Instance.CreateModule(module.ModInfo.Id);
			}
		}	
	}
}
