/*
 * Loads a JSON price table at Start and returns shelf prices looked up by width, depth and
 * material, each keyed as a string.
 */
using UnityEngine;
using LitJson;

public class AdtlShelvesPricing : Singleton<AdtlShelvesPricing> {

	[SerializeField] protected TextAsset m_PricingJSON;

	protected JsonData _pricingMap;

	// Use this for initialization
	void Start () {
		_pricingMap = JsonMapper.ToObject<JsonData>( m_PricingJSON.text );
	}

	public float GetPrice (float width, float depth, string matType)
	{
		// Keys come from float.ToString(), so the JSON keys must match that formatting exactly.
		return (int)_pricingMap [width.ToString()] [depth.ToString()] [matType];
	}
}
