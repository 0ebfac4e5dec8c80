/*
 * Generates a text report of SKUs for wardrobe configurations from an editor context-menu command.
 * It loops over every width, height, depth and interior-index combination and builds a ProductInfo
 * for each one. It then attaches temporary ProductBehaviour and SKUInfo components to this
 * GameObject so that SKUInfo produces a SKU-to-quantity map. Each SKU line gets a price from
 * OrderPlacingManager. The blocks build up in one string, which is logged and then written to
 * disk.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class SKUDump : MonoBehaviour {

	ProductInfo info;
	ProductBehaviour prodBehaviour;
	/// <summary>
	/// Widths above 600 get five interior options and the rest get four, so each height and depth
	/// pair yields 2×4 + 3×5 = 23 blocks, and 3 heights × 2 depths gives 138 blocks in total.
	/// </summary>
	List<float> availWidths = new List<float>{450,600,900,1050,1200};
	List<float> availHeights = new List<float>{1800,1950,2100};
	List<float> availDepths = new List<float>{500,600};
	List<int> oneDoorInteriors = new List<int>{0,1,2,3};
	List<int> twoDoorInteriors = new List<int>{0,1,2,3,4};
	List<int> chosenInteriors;
 
	bool isTwoDoor;
	// ProductInfo parameters
	ProductInfo.ProductFamily family;
	ProductInfo.ProductPosition position = ProductInfo.ProductPosition.Bottom;
	ProductInfo.DoorType doorType;
	string curFinish = "Bonneville~Silver";
	string str = string.Empty;


	void Start () {
	}

	void Update () {
	
	}

	[ContextMenu("Generate SKUs")]
	void SaveAllSKU () {
			str = string.Empty;
			foreach (float width in availWidths) {
				// The comparison is strict, so 600 itself still counts as single-door.
				isTwoDoor = width > 600 ? true : false;
				chosenInteriors = new List<int>(isTwoDoor ? twoDoorInteriors : oneDoorInteriors);

				foreach (float height in availHeights) {
					foreach (float depth in availDepths) {
						foreach (int interiorIndex in chosenInteriors) {
							info = new ProductInfo(family, position, doorType, width, height, isTwoDoor, false, curFinish, interiorIndex);
							info.Depth = depth;
							// Info has to be set before GenerateSKUCodes, because SKUInfo reads
							// the configuration from the ProductBehaviour it is given.
							prodBehaviour = gameObject.AddComponent<ProductBehaviour>();
							prodBehaviour.Info = info;
							SKUInfo sku = gameObject.AddComponent<SKUInfo>();
							sku.GenerateSKUCodes(prodBehaviour);
							var allSKU = sku.SKUList;

							// generate dump
							str +=  
							string.Format("{0} with interiorIndex : {1}, width : {2} ft, height : {3} ft, depth : {4} ft",
								family,
								interiorIndex,
								ConfigManager.Instance.GetEquivalentValueInFeet(width),
								ConfigManager.Instance.GetEquivalentValueInFeet(height),
								ConfigManager.Instance.GetEquivalentValueInFeet(depth)
								);
							str +=  "\n";
							str += GetSKUsInString(RemoveZeroQuantities(allSKU));
			                str +=  "\n\n\n";

			                // The components are removed right away so the next iteration's
			                // AddComponent does not pile up extra components on the same
			                // GameObject.
			                DestroyImmediate(prodBehaviour);
							DestroyImmediate(sku);
						}
					}
				}
			}
			
		// set to console
		Debug.Log(str);
		// set to csv
		File.WriteAllText("Assets/WardrobeSKUData.csv", str);
	}

	/// <summary>
	/// Keeps only entries with a positive quantity, so zero and negative counts are dropped:
	/// {"X":2,"Y":0} becomes {"X":2}.
	/// </summary>
	Dictionary<string, int> RemoveZeroQuantities(Dictionary<string, int> allSKUs) {
		Dictionary<string, int> modifiedList = new Dictionary<string, int>();

		foreach(KeyValuePair<string, int> kvp in allSKUs) {
			if(kvp.Value > 0) {
				modifiedList.Add(kvp.Key, kvp.Value);
			}
		}

		return modifiedList;
	}

	/// <summary>
	/// Writes one line per SKU in the dictionary's enumeration order. The local str shadows the
	/// field, so the report being built is not touched here.
	/// </summary>
	string GetSKUsInString(Dictionary<string, int> allSKUs) {
		string str = string.Empty;

		foreach(KeyValuePair<string, int> kvp in allSKUs) {
			var price = Singleton<OrderPlacingManager>.Instance.GetPrice(kvp.Key);
			str += string.Format("SKU : {0}, Price : {1}, Quantity : {2}\n",kvp.Key, price, kvp.Value); 
		}

		return str;
	}
}
