/*
 * Applies one material from a serialized list to the floor renderer and tracks which index is
 * showing. The index starts at 0 on Start, and SetFloorMat changes it. The index must lie within
 * m_FloorMatList, because the list indexer throws otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorMaterialManager : Singleton<FloorMaterialManager> {
	#region SerializedFields
	[SerializeField]
	protected Renderer m_FloorMeshRenderer;
	[SerializeField]
	protected List<Material> m_FloorMatList;
	#endregion

	#region Exposed Variables

	protected int m_CurrentMatIndex; public int CurrentMatIndex{ get{return m_CurrentMatIndex;}}

	#endregion

	#region MonoBehaviour Methods
	private void Start () {
		m_CurrentMatIndex = 0;
		UpdateFloorMaterial ();
	}
	#endregion

	#region Public Methods
	public void UpdateFloorMaterial(){
		m_FloorMeshRenderer.material = m_FloorMatList [m_CurrentMatIndex];
		Debug.Log ("Updated floor material of index " + m_CurrentMatIndex);
	}

	public void SetFloorMat(int index){
		// Setting the index it already has does nothing, so the material is not reassigned.
		if (m_CurrentMatIndex != index) {
			m_CurrentMatIndex = index;
			UpdateFloorMaterial ();
		}
	}
	#endregion

}
