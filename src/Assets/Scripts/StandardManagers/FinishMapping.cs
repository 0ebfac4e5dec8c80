/*
 * Parses two JSON assets at Awake and answers lookups against them. The finish mapping gives, for
 * a wardrobe finish and a product family, the list of allowed finish strings, plus a dark flag per
 * finish. The material mapping gives per-finish colors and numeric material values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class FinishMapping : Singleton<FinishMapping> {
	#region SerializedFields
	[SerializeField]
	protected TextAsset m_MappingJson;

	[SerializeField]
	protected TextAsset m_MaterialMappingJson;
	#endregion

	private JsonData _mappingData;
	private JsonData _materialMappingData;

	private void Awake() {
		// Parsing happens in Awake, so no lookup is valid before this object has awoken.
		_mappingData = JsonMapper.ToObject<JsonData> (m_MappingJson.text);
		_materialMappingData = JsonMapper.ToObject<JsonData> (m_MaterialMappingJson.text);
	}

	#region Public Methods
	public string[] GetFinishList (string wardrobeFinish, ProductInfo.ProductFamily family, string overrideFamily = "")
	{
		// Expects _mappingData[wardrobeFinish][family] to be a JSON array of finish strings.
		// overrideFamily, when non-empty, replaces the enum name as the key.
		JsonData wardrobeFinishJsonData = _mappingData [wardrobeFinish];
        Debug.Log(string.Format("family: {0}; wardrobeFinish: {1}", family.ToString(), wardrobeFinish));
        string targetFamily = string.IsNullOrEmpty(overrideFamily) ? family.ToString() : overrideFamily;
		JsonData targetJsonData = wardrobeFinishJsonData [targetFamily]; 
		List<string> mappedFinishNameList = new List<string> ();
		for (int i = 0; i < targetJsonData.Count; i++) {
			mappedFinishNameList.Add (targetJsonData [i].ToString ());
		}

		return mappedFinishNameList.ToArray ();
	}

	public bool IsDarkFinish(string fullFinishName) {
		JsonData darkFinishJson = _mappingData [fullFinishName];
		// True only when the entry is a JSON object that has a "Dark" key whose value reads "Y".
		return darkFinishJson.IsObject && ((IDictionary)darkFinishJson).Contains ("Dark") && darkFinishJson ["Dark"].ToString () == "Y";
	}

	public Color GetEmissionColor(string finishName) {
		JsonData data = _materialMappingData [finishName];
		string str = (string)data ["EmissionColor"];
		Color renderColor = new Color();
		// The color string is parsed in the HTML color formats ColorUtility accepts; the return
		// value of the parse is ignored.
		ColorUtility.TryParseHtmlString (str, out renderColor);

		return renderColor;
	}

	public float GetEmissionValue(string finishName) {
		JsonData data = _materialMappingData [finishName];
		// LitJson keeps whole numbers as int, so a value written as 1 rather than 1.0 is read as
		// an int and widened.
		double result = data ["EmissionValue"].IsDouble ? (double)data ["EmissionValue"] : (int)data ["EmissionValue"];
		return (float)result;
	}

	public float GetSmoothnessValue(string finishName) {
		JsonData data = _materialMappingData [finishName];
		double result = data ["Shininess"].IsDouble ? (double)data ["Shininess"] : (int)data ["Shininess"];
		return (float)result;
	}

	public Color GetAlbedoColor(string finishName) {
		JsonData data = _materialMappingData [finishName];
		string str = (string)data ["AlbedoColor"];
		Color renderColor = new Color();
		ColorUtility.TryParseHtmlString (str, out renderColor);

		return renderColor;
	}

	/// <summary>
	/// Decided from a fixed list of eight combined finish strings, not from the JSON data.
	/// </summary>
	public bool IsInteriorDark(string finishName) {
		return 
			finishName == "Ross~Champagne" ||
			finishName == "Ross~Frosty White" ||
			finishName == "Ross~Tan" ||
			finishName == "Tenerey~Champagne" ||
			finishName == "Tenerey~Chocolate" ||
			finishName == "Tenerey~Slate" ||
			finishName == "Daintree~Canterbury Oak"||
			finishName == "Warren~Alpine Maple";

	}
	#endregion
}
