/*
 * Builds a price table at Awake from one CSV text asset per product family, then answers lookups
 * by family, option, height, width, depth, finish and material. Each CSV's first line is only
 * compared against the expected headers and logged. Every later row adds nested list entries keyed
 * in that order, with one entry per finish, each holding a PLPB and a Plywood price. GetPrice
 * walks the same nesting with exact matches and returns 0 when a level is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NewOfferingsPriceDetails : Singleton<NewOfferingsPriceDetails> {
	[Serializable]
	public class FamilyPriceAsset{
		public ProductInfo.ProductFamily family;
		public TextAsset textAsset;
	}
	[SerializeField] protected FamilyPriceAsset[] m_FamilyAssetsMap;

	/// <summary>
	/// Used only to check the header line and to decide whether a row has extra finish columns.
	/// </summary>
	protected string[] _columns = new string[]{"Product","Height","Width","Depth","MDF Warren","MDF Tenerey","MDF Daintree","MDF Ross"
		,"Ply Warren","Ply Tenerey","Ply Daintree","Ply Ross"};
	/// <summary>
	/// Finish names are assigned by column position. The first four match the header's finishes;
	/// the last three are used only for rows with extra columns.
	/// </summary>
	protected string[] _finishNames = new string[]{"Warren","Tenerey","Daintree","Ross","Bonneville Silver","Bonneville Bronze","MacKenzie"};

	/// <summary>
	/// These structs are copied by value, but their List fields are shared references, so adding to
	/// a list on a copy still changes the stored table.
	/// </summary>
	protected struct FamilyOptions{
		public ProductInfo.ProductFamily family;
		public List<OptionsHeights> optionsHeightsMap;
	}

	protected List<FamilyOptions> _familyPriceMap = new List<FamilyOptions>();

	protected struct OptionsHeights{
		public int option;
		public List<HeightWidths> heightWidthsMap;
	}

	protected struct HeightWidths{
		public float height;
		public List<WidthDepths> widthDepthsMap;
	}

	protected struct WidthDepths{
		public float width;
		public List<DepthFinishes> depthFinishesMap;
	}

	protected struct DepthFinishes{
		public float depth;
		public List<FinishMaterials> finishMaterialsMap;
	}

	protected struct FinishMaterials{
		public string finish;
		public List<MaterialPrice> matPriceMap;
	}

	protected struct MaterialPrice{
		public ConfigManager.ProductMaterial mat;
		public float price;
	}

	void Awake ()
	{
		foreach(FamilyPriceAsset fpa in m_FamilyAssetsMap){
			ReadCSV (fpa.textAsset, fpa.family);
		}
	}

	void ReadCSV (TextAsset priceFile, ProductInfo.ProductFamily prodFamily)
	{
		string priceText = priceFile.text;
		StringSplitOptions options = StringSplitOptions.RemoveEmptyEntries;
		// Splitting on both "\n" and "\r" and dropping empty entries handles CRLF and LF files
		// alike, and skips blank lines.
		string[] priceLines = priceText.Split(new string[]{"\n","\r"}, options);

		// Creates the family entry once, so several assets for the same family merge into one
		// entry.
		if(_familyPriceMap.FindIndex(x=>x.family == prodFamily) < 0){
			_familyPriceMap.Add(new FamilyOptions{
					family = prodFamily,
					optionsHeightsMap = new List<OptionsHeights>()
				});
		}

		int lineIndex = 0;

		foreach (string line in priceLines) {
			string[] metrics = line.Split(new char[]{','},options);
			for( int i = 0; i < metrics.Length;i++ ){
				metrics[i] = metrics[i].Trim();
			}
			// The header row is never parsed for data. A mismatch is only logged, and rows are
			// still read by fixed column positions.
			if(lineIndex == 0){
				if(_columns.Length != metrics.Length){
					Debug.Log ("Column lengths don't match");
				}
				bool allChecked = true;
				for(int i = 0; i < metrics.Length;i++){
					if(i < _columns.Length){
						if(_columns[i] != metrics[i]){
							Debug.Log (string.Format("Expected column {0}, found {1}",_columns[i],metrics [i]));
							allChecked = false;
						}
					}else{
						Debug.Log (string.Format("Extra column #{0}: {1}", i, metrics [i]));
					}
				}
				if(allChecked){
					Debug.Log ("Column headers all look good for " + prodFamily);
				}
			}else{
				// The option number is the second space-separated word of the first cell. For
				// example, "Option 3" gives 3.
				string prodIndexStr = metrics [0].Split (new string[]{" "}, options) [1];
				int optionId = int.Parse (prodIndexStr);
				float prodHeight = float.Parse(metrics [1]);
				float prodWidth = float.Parse(metrics [2]);
				float prodDepth = float.Parse(metrics [3]);

				// With the expected 12 columns there are 4 finishes per material, and Ply prices
				// start at column 8. With more columns, 7 finishes are read, and Ply prices start
				// at column 4 + 7 = 11, so 18 columns in all.
				int lengthToIterate = 4;
				if(metrics.Length > _columns.Length){
					lengthToIterate = 7;
				}
				float[] plPrices = new float[lengthToIterate];
				float[] plyPrices = new float[lengthToIterate];
				for(int i = 0; i < lengthToIterate; i++){
					// Prices are rounded to whole units as they are stored.
					plPrices[i] = Mathf.Round( float.Parse(metrics[4 + i]) );
					plyPrices[i] = Mathf.Round( float.Parse(metrics[4 + lengthToIterate + i]) );
				}

				FamilyOptions relevantFamily = _familyPriceMap.Find(x => x.family == prodFamily);
				// Each level below is find-or-create, so rows sharing an option, height, width or
				// depth reuse the existing entry.
				if(relevantFamily.optionsHeightsMap.FindIndex(x => x.option == optionId) < 0){
					relevantFamily.optionsHeightsMap.Add(new OptionsHeights{
							option = optionId,
							heightWidthsMap = new List<HeightWidths>()});
				}
				OptionsHeights relevantOption = relevantFamily.optionsHeightsMap.Find(x => x.option == optionId);
				if(relevantOption.heightWidthsMap.FindIndex(x => x.height == prodHeight) < 0){
					relevantOption.heightWidthsMap.Add(new HeightWidths{
							height = prodHeight,
							widthDepthsMap = new List<WidthDepths>()});
				}
				HeightWidths relevantHeight = relevantOption.heightWidthsMap.Find(x => x.height == prodHeight);
				if(relevantHeight.widthDepthsMap.FindIndex(x => x.width == prodWidth) < 0){
					relevantHeight.widthDepthsMap.Add(new WidthDepths{
							width = prodWidth,
							depthFinishesMap = new List<DepthFinishes>()});
				}
				WidthDepths relevantWidth = relevantHeight.widthDepthsMap.Find(x => x.width == prodWidth);
				if(relevantWidth.depthFinishesMap.FindIndex(x=>x.depth == prodDepth) < 0){
					relevantWidth.depthFinishesMap.Add(new DepthFinishes{
						depth = prodDepth,
						finishMaterialsMap = new List<FinishMaterials>()
					});
				}
				DepthFinishes relevantDepth = relevantWidth.depthFinishesMap.Find(x=>x.depth == prodDepth);


				// Finishes are appended without a duplicate check. A repeated row adds a second
				// set of finishes, and lookups return the first match.
				for(int i = 0; i < lengthToIterate;i++){
					FinishMaterials fm = new FinishMaterials{
						finish = _finishNames[i],
						matPriceMap = new List<MaterialPrice>()
					};
					MaterialPrice pl = new MaterialPrice{
						mat = ConfigManager.ProductMaterial.PLPB,
						price = plPrices[i]
					};
					MaterialPrice ply = new MaterialPrice{
						mat = ConfigManager.ProductMaterial.Plywood,
						price = plyPrices[i]
					};
					fm.matPriceMap.Add(pl);
					fm.matPriceMap.Add(ply);
					relevantDepth.finishMaterialsMap.Add(fm);
				}
			}
			lineIndex ++;
		}
	}

	/// <summary>
	/// Matching uses exact float equality on the dimensions. A miss at any list level yields a
	/// default struct with a null list, so the next Find throws and 0 is returned. A missing
	/// material returns the default price of 0 with no warning.
	/// </summary>
	public float GetPrice (ProductInfo.ProductFamily family, int optionId, float height, float width, float depth, string finishFamily, ConfigManager.ProductMaterial mat)
	{
		Debug.Log (string.Format("Getting price for {0}, #{1}, {2}h, {3}w, {4}d, {5}, {6}",
				family,
				optionId,
				height,
				width,
				depth,
				finishFamily,
				mat
			));
		try {
			FamilyOptions relevantFamily = _familyPriceMap.Find (x => x.family == family);
			OptionsHeights relevantHeight = relevantFamily.optionsHeightsMap.Find (x => x.option == optionId);
			HeightWidths relevantWidth = relevantHeight.heightWidthsMap.Find (x => x.height == height);
			WidthDepths relevantDepth = relevantWidth.widthDepthsMap.Find (x => x.width == width);
			DepthFinishes relevantFinish = relevantDepth.depthFinishesMap.Find (x => x.depth == depth);
			FinishMaterials relevantMaterial = relevantFinish.finishMaterialsMap.Find (x => x.finish == finishFamily);
			MaterialPrice relevantPrice = relevantMaterial.matPriceMap.Find (x => x.mat == mat);
			return relevantPrice.price;
		} catch (Exception) {
			Debug.LogWarning ("Price not found");
			return 0;
		}
	}
}
