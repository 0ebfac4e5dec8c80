/*
 * Shifts baked lightmap indices for renderers under the configured parent objects, run from the
 * inspector context menu. Apply adds each entry's Offset and Remove subtracts it; renderers with a
 * negative index have no lightmap and are skipped, so the two commands cancel each other when run
 * the same number of times.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LM_OffsetManager : MonoBehaviour
{
	[System.Serializable]
	public class LmOffsetInfo
	{
		public GameObject 	ParentObj;
		public int 			Offset;
	}

	[SerializeField]
	protected	LmOffsetInfo[]	m_LmOffsetList;

	[ContextMenu("Apply Lightmap offsets")]
	public void ApplyLightmapOffsets()
	{
		foreach( LmOffsetInfo lmOffsetInfo in m_LmOffsetList )
		{
			Renderer[] renderers = lmOffsetInfo.ParentObj.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers)
			{
				if(renderer.lightmapIndex >= 0)
				{
					renderer.lightmapIndex += lmOffsetInfo.Offset;
				}
			}
		}
	}

	[ContextMenu("Remove Lightmap offsets")]
	public void RemoveLightmapOffsets()
	{
		foreach( LmOffsetInfo lmOffsetInfo in m_LmOffsetList )
		{
			Renderer[] renderers = lmOffsetInfo.ParentObj.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers)
			{
				if(renderer.lightmapIndex >= 0)
				{
					renderer.lightmapIndex -= lmOffsetInfo.Offset;
				}
			}
		}
	}

}
