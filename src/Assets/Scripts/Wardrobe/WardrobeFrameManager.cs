/*
 * Looks up the left and right door-frame models for a product by walking inspector-set tables from
 * family to width to height.
 */
using UnityEngine;
using System;

public class WardrobeFrameManager : Singleton<WardrobeFrameManager> {

	[Serializable]
	public class FamilyPairInfo
	{
		public ProductInfo.ProductFamily Family;
		public WidthPairInfo[] WidthPairList;
	}

	[Serializable]
	public class WidthPairInfo
	{
		public float Widht;
		public HeightPairInfo[] HeightPairList;
	}

	[Serializable]
	public class HeightPairInfo
	{
		public float Height;
		public GameObject LeftDoorFrameModel;
		public GameObject RightDoorFrameModel;
	}

	[SerializeField]
	protected FamilyPairInfo[] m_FamilyPairInfo;

	/// <summary>
	/// Widths and heights are matched with exact float equality, and the first match at each level
	/// is used. Returns null for a null product or when any level has no match.
	/// </summary>
	public HeightPairInfo GetFrameModelPairInfo(ProductBehaviour product)
	{
		if (product != null)
		{
			FamilyPairInfo familyPairInfo = Array.Find (m_FamilyPairInfo, x => x.Family == product.Info.Family);
			WidthPairInfo widthPairInfo = familyPairInfo == null ? null : Array.Find (familyPairInfo.WidthPairList, x => x.Widht == product.Info.Width);
			HeightPairInfo heightPairInfo = widthPairInfo == null ? null : Array.Find (widthPairInfo.HeightPairList, x => x.Height == product.Info.Height);

			if (heightPairInfo != null)
				return heightPairInfo;
		}
		return null;
	}

}
