/*
 * Parses a JSON tiling map once in Awake and answers horizontal texture-tiling lookups keyed by
 * product family, finish family and finish.
 */
using UnityEngine;
using LitJson;
using System;

public class TextureTilingManager : Singleton<TextureTilingManager>
{
	[SerializeField]
	protected TextAsset m_TextureTilingJSON;
	protected JsonData _textureTilingMap;

	void Awake()
	{
		_textureTilingMap = JsonMapper.ToObject<JsonData>(m_TextureTilingJSON.text);
	}

	public float GetTilingX(ProductInfo Info)
	{
		var tilingX = 0f;
		string family = Info.Family == ProductInfo.ProductFamily.Loft || Info.Family == ProductInfo.ProductFamily.HangingLoft ? "Loft" : Info.Family.ToString ();
		try
		{
			// types
			var typeMap = _textureTilingMap [family];
			var posMap = typeMap [Info.FinishFamily];
			JsonData val = posMap [Info.FinishOnly];
			Debug.LogError (val.GetType ());
			// LitJson stores whole numbers as long and others as double, so both kinds are read.
			// Any exception in the lookup is logged and leaves the result at 0.
			tilingX = val.IsDouble ? (float)(double)val : (long)val;
			Debug.LogError (tilingX);
		}
		catch (Exception e)
		{
			Debug.LogError (e.ToString ());
		}
		return tilingX;
	}
}
