/*
 * Provides editor context-menu tools that rewrite the material slots of every corner-wardrobe
 * interior model registered with InteriorsManager. They walk definitions, options, heights and
 * depths down to each model. The edits go through sharedMaterials, so they change the model
 * renderers themselves, not per-instance copies.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class CornerWardrobeSameMaterial : MonoBehaviour {
	
	[SerializeField]
	protected CornerWardrobeBehaviour defaultCW;
	[SerializeField]
	protected Material m_InteriorMaterial;

	[ContextMenu("Consolidate Materials")]
	public void ConsolidateMaterials ()
	{
		// The first modifiable material of the default corner wardrobe is the target. Any slot
		// holding another material from that list is replaced with it, and other materials stay as
		// they are. Example: list [A,B,C] and slots [B,X,A] become [A,X,A].
		var uniqueMat = defaultCW.ModifiableMaterialList[0];
		var interiorInfo = Singleton<InteriorsManager>.Instance.GetInteriorInfoOfProductType(ProductInfo.ProductFamily.CornerWardrobe);

		foreach (var interiorsDef in interiorInfo.InteriorsDefList)
		{
			foreach (var interiorsOptnInfo in interiorsDef.InteriorsOptnList)
			{
				foreach (var interiorHeightPair in interiorsOptnInfo.HeightPairList)
				{
					foreach (var interiorDepthPair in interiorHeightPair.DepthPairList)
					{
						var modelGo = interiorDepthPair.ParentModelObj;
						var meshRenderer = modelGo.GetComponentsInChildren<MeshRenderer> ();
						for (int i = 0; i < meshRenderer.Length; i++) 
						{
							var mats = new List<Material> (meshRenderer [i].sharedMaterials);
							int j = 0;
							foreach (var matTemp in meshRenderer [i].sharedMaterials)
							{
								var mat = matTemp;
								if(Array.Find(defaultCW.ModifiableMaterialList, x => x == mat && mat != uniqueMat) != null)
								{
									mats [j] = uniqueMat;
								}
								j++;
							}
							// sharedMaterials returns an array, so the edited list must be
							// assigned back for the change to take effect.
							meshRenderer[i].sharedMaterials = mats.ToArray ();
						}
					}
				}
			}
		}

	}

	[ContextMenu("Consolidate Interior Materials")]
	public void ConsolidateInteriorMaterials()
	{
		var interiorInfo = Singleton<InteriorsManager>.Instance.GetInteriorInfoOfProductType(ProductInfo.ProductFamily.CornerWardrobe);

		foreach (var interiorsDef in interiorInfo.InteriorsDefList)
		{
			foreach (var interiorsOptnInfo in interiorsDef.InteriorsOptnList)
			{
				foreach (var interiorHeightPair in interiorsOptnInfo.HeightPairList)
				{
					foreach (var interiorDepthPair in interiorHeightPair.DepthPairList)
					{
						var modelGo = interiorDepthPair.ParentModelObj;
						var interiorTrfm = modelGo.transform.Find ("interior");
						// Each model needs a direct child named "interior" with a MeshRenderer.
						// Every slot on it becomes m_InteriorMaterial, and the slot count is kept.
						var meshRenderer = interiorTrfm.gameObject.GetComponent<MeshRenderer> ();

						var mats = new List<Material> (meshRenderer.sharedMaterials);
						int j = 0;
						foreach (var mat in meshRenderer.sharedMaterials)
						{
								mats [j] = m_InteriorMaterial;
							j++;
						}
						meshRenderer.sharedMaterials = mats.ToArray ();
					}
				}
			}
		}
	}
}
