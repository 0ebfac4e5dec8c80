/*
 * Loads a JSON table at Start and reports how many hinges and channels a product needs, writing
 * the counts into the caller's ref arguments. Wardrobe families get a fixed hinge count plus a
 * channel count looked up by door count and interior index. Loft families get a fixed hinge count
 * only. Other families are looked up by family name, then option number. Calls made before Start
 * has run find no table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SoftCloseManager : Singleton<SoftCloseManager> {
	[SerializeField] protected TextAsset m_SoftCloseJSON;

	protected JsonData _softCloseMap;

	// Use this for initialization
	void Start () {
		_softCloseMap = JsonMapper.ToObject<JsonData>( m_SoftCloseJSON.text );
	}

	public void GetNumHingesAndChannels (ProductBehaviour product, ref int hinges, ref int channels)
	{
		switch(product.Info.Family){
		case ProductInfo.ProductFamily.Wardrobe:
		case ProductInfo.ProductFamily.CornerWardrobe:
			hinges = (product.Info.TwoDoor) ? 8 : 4;
			// For example, a two-door wardrobe with interior index 1 reads "DoubleDoor", element
			// 1, key "Channels".
			JsonData channelJson = _softCloseMap [product.Info.TwoDoor  ? "DoubleDoor" : "SingleDoor"] [product.Info.InteriorIndex];
			channels = (int)channelJson ["Channels"];
			break;
		case ProductInfo.ProductFamily.Loft:
		case ProductInfo.ProductFamily.HangingLoft:
		case ProductInfo.ProductFamily.CornerWardrobeLoft:
			// Channels keeps whatever value the caller passed in.
			hinges = (product.Info.TwoDoor) ? 4 : 2;
			break;
		default:
			// Any missing family, option or key leaves the matching ref value as passed instead of
			// throwing.
			if(((IDictionary)_softCloseMap).Contains(product.Info.Family.ToString())){
				JsonData productJson = _softCloseMap [product.Info.Family.ToString()];
				if(((IDictionary)productJson).Contains(product.Info.OptionNum.ToString())){
					JsonData optionJson = productJson [product.Info.OptionNum.ToString()];
					if(((IDictionary)optionJson).Contains("Hinges")){
						hinges = (int)optionJson ["Hinges"];
					}
					if(((IDictionary)optionJson).Contains("Channels")){
						channels = (int)optionJson ["Channels"];
					}
                    // This overrides any channel count read from the table for this one size.
                    if (product.Info.Family == ProductInfo.ProductFamily.Studytable && product.Info.OptionNum == 2 && product.Info.Width == 600) {
                        channels = 1;
                    }
				}
			}
			break;
		}
	}
}
