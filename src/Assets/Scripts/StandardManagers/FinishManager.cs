/*
 * Builds the finish-picker grid for the selected product and applies the finishes picked from it.
 * AddFinishes, or AddFinishes2 for secondary finishes, clears the grid and chooses the allowed
 * categories from the serialized catalog, filtering them through FinishMapping by the current
 * wardrobe finish when needed. CreateUI then instantiates one category element per parent and one
 * FinishGridElement per finish. A click reaches ChangeFinish(FinishGridElement), which loads the
 * swatch texture from Resources and applies it. A wardrobe-type change is then pushed to the other
 * products of the group families, where non-wardrobe pieces re-derive a compatible finish through
 * ChangeFinish(ProductBehaviour). Each change ends by recalculating the price.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class FinishManager : Singleton<FinishManager> {

	#region SerializedFields
	/// <summary>
	/// Container for the generated category elements; it may also hold inactive children, which
	/// RemoveOldFinishes leaves in place.
	/// </summary>
	[SerializeField]
	protected Transform m_FinishesGridParent;
	/// <summary>
	/// Template for a category element; instances are activated explicitly after Instantiate, and
	/// the first Text found in their children receives the category title.
	/// </summary>
	[SerializeField]
	protected GameObject m_FinishesGridElemParentPrefab;
	/// <summary>
	/// Template for one finish swatch; it must carry a FinishGridElement component, because
	/// CreateUI fetches it without a null check.
	/// </summary>
	[SerializeField]
	protected GameObject m_FinishesGridElemPrefab;
	/// <summary>
	/// Resources path prefix joined directly to a swatch texture's asset name, with no separator
	/// added, so it must end with its own separator.
	/// </summary>
	[SerializeField]
	protected string m_FinishTexturesPath;
	/// <summary>
	/// Catalog of finish categories per product family. Only the Wardrobe and KidsWardrobe entries
	/// are looked up by family in most methods, and GetFinishList filters the Wardrobe entry.
	/// </summary>
	[SerializeField]
	protected ProductFinishPair[] m_FinishList;

	/// <summary>
	/// Maps a product's primary finish string to the secondary finish strings AddFinishes2 offers.
	/// </summary>
	[SerializeField]
	protected FinishOptionsPair[] m_FinishPairList;
	#endregion

	#region Exposed Variables
	/// <summary>
	/// Selects the KidsWardrobe catalog in ChangeFinish(ProductBehaviour) and allows its
	/// "kidswardrobes" category to match there.
	/// </summary>
	protected bool m_KidsWardrobeMode;
	public bool KidsWardrobeMode{
		get{return m_KidsWardrobeMode;}
		set{m_KidsWardrobeMode = value;}
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// Wardrobe-type products get their whole catalog entry, with kids wardrobes using the
	/// KidsWardrobe entry and all others the Wardrobe entry. Other products get the finish names
	/// FinishMapping lists for the current wardrobe finish and their family.
	/// </summary>
	public void AddFinishes(ProductBehaviour product){
		RemoveOldFinishes ();
		FinishParent[] finishParentList;
		bool isSecondaryFinish = false;
		if (IsWardrobeFinish (product)) {
			finishParentList = Array.Find (m_FinishList, x => x.Family == (product.Info.Family == ProductInfo.ProductFamily.KidsWardrobe? ProductInfo.ProductFamily.KidsWardrobe: ProductInfo.ProductFamily.Wardrobe)).FinishParentList;
		} else {
			string currWardrobeFinish = ConfigManager.Instance.GetCurrentFinish(ProductInfo.ProductFamily.Wardrobe);

			// Option-3 bookshelves look up their mapping under "Bookshelf3" instead of the family
			// name.
			string[] fullFinishNameList = FinishMapping.Instance.GetFinishList(currWardrobeFinish, product.Info.Family
				,product.Info.Family == ProductInfo.ProductFamily.Bookshelf && product.Info.OptionNum == 3?"Bookshelf3":string.Empty);

			// A single mapped finish leaves nothing to pick as a primary finish, so the
			// secondary-finish grid is shown instead.
			if (fullFinishNameList.Length == 1) {
				AddFinishes2 (product);
				return;
			}

			finishParentList = GetFinishList (fullFinishNameList);
		}

		CreateUI (finishParentList, product, isSecondaryFinish);
	}

	/// <summary>
	/// Both entry points end here after the old grid is cleared. isSecondary decides whether the
	/// preselected swatch matches the product's Finish or Finish2, and it is stored on each element
	/// so a click is routed to ChangeFinish2.
	/// </summary>
	void CreateUI (FinishParent[] finishParentList, ProductBehaviour product, bool isSecondary)
	{
		//sort the finish parents based on order
		Array.Sort (finishParentList, delegate(FinishParent x, FinishParent y) {
			return x.FinishOrder.CompareTo (y.FinishOrder);
		});

		//for each finish parent(category)
		foreach (FinishParent category in finishParentList) {
			GameObject catGridElem = Instantiate (m_FinishesGridElemParentPrefab);
			catGridElem.SetActive (true);
			catGridElem.transform.SetParent (m_FinishesGridParent, false);
			//Set the category texts
			if (category.FinishParentName == "kidswardrobes") 
			{   // this prevents unneeded KidsWardrobe text category
				// Hides the parent of the title Text rather than the Text alone, so the whole
				// title row of this category disappears.
				catGridElem.GetComponentInChildren<Text> ().transform.parent.gameObject.SetActive (false);
			} else {
				catGridElem.GetComponentInChildren<Text> ().text = category.FinishParentName.ToUpper();
			}
			//for each finish in this category
			foreach (FinishInfo finish in category.Finishes) {
				GameObject finishGridElem = Instantiate (m_FinishesGridElemPrefab);
				finishGridElem.SetActive (true);
				finishGridElem.transform.SetParent (catGridElem.transform, false);
				FinishGridElement finishGridElemScript = finishGridElem.GetComponent<FinishGridElement> ();
				//init the grid element
				finishGridElemScript.FinishInfo = finish;
				finishGridElemScript.FinishParentName = category.FinishParentName;
				if (isSecondary) {
					//Set default selection
					finishGridElemScript.SetSelected (ConfigManager.Instance.CreateFullFinishString (category.FinishParentName, finish.FinishName) == product.Info.Finish2);
				} else {
					//Set default selection
					finishGridElemScript.SetSelected (ConfigManager.Instance.CreateFullFinishString (category.FinishParentName, finish.FinishName) == product.Info.Finish);	
				}
				finishGridElemScript.IsSecondaryFinish = isSecondary;
			}

		}
	}

	/// <summary>
	/// Looks up the FinishOptionsPair whose MainFinish equals the product's primary finish, and
	/// builds a secondary grid from those options taken from the Wardrobe catalog.
	/// </summary>
	public void AddFinishes2(ProductBehaviour product){
		RemoveOldFinishes ();
		bool isSecondaryFinish = true;

		string currentFinish = product.Info.Finish;
		//Find the possible finishes
		string[] finishList = Array.Find (m_FinishPairList, x => x.MainFinish == currentFinish)
			.Options;

		FinishParent[] finishParentList;
		finishParentList = GetFinishList (finishList);
			
		CreateUI (finishParentList, product, isSecondaryFinish);

	}

	/// <summary>
	/// Destroy is deferred until the end of the frame, so childCount does not shrink during this
	/// loop and each index still refers to the same child.
	/// </summary>
	public void RemoveOldFinishes(){
		for (int i = 0; i < m_FinishesGridParent.childCount; i++) {
			if (m_FinishesGridParent.GetChild (i).gameObject.activeSelf) {//this activeSelf check is so that we don't accidentally remove the BuyNow or MyDesign children of the grid parent
				Destroy (m_FinishesGridParent.GetChild(i).gameObject);
			}
		}
	}

	//Change finish of currently selected product
	public void ChangeFinish(FinishGridElement gridElem){
		ProductBehaviour currentProd = InteractionManager.Instance.CurrentSelectedProduct;

		if (IsWardrobeFinish (currentProd)) {
			Texture2D finishTexture2D = Resources.Load<Texture2D>(m_FinishTexturesPath+(gridElem.FinishInfo.SwatchTex.name));
			currentProd.ChangeFinish(finishTexture2D, ConfigManager.Instance.CreateFullFinishString(gridElem.FinishParentName,gridElem.FinishInfo.FinishName));
			// Changing a wardrobe-type finish propagates to every other product in the group
			// families.
			ChangeGroupFinish (gridElem);
		} else if(gridElem.IsSecondaryFinish){
			Texture2D finishTexture2D = Resources.Load<Texture2D>(m_FinishTexturesPath+(gridElem.FinishInfo.SwatchTex.name));
			currentProd.ChangeFinish2 (finishTexture2D, ConfigManager.Instance.CreateFullFinishString (gridElem.FinishParentName, gridElem.FinishInfo.FinishName));
		} else {
			Texture2D finishTexture2D = Resources.Load<Texture2D>(m_FinishTexturesPath+(gridElem.FinishInfo.SwatchTex.name));
			currentProd.ChangeFinish(finishTexture2D, ConfigManager.Instance.CreateFullFinishString(gridElem.FinishParentName,gridElem.FinishInfo.FinishName));
		}

		UsPriceCalculator.Instance.CalculatePrice ();
	}

	void ChangeGroupFinish(FinishGridElement gridElem){
		Texture2D finTexture = Resources.Load<Texture2D>(m_FinishTexturesPath+(gridElem.FinishInfo.SwatchTex.name));
		string finParentName = gridElem.FinishParentName;
		string finName = gridElem.FinishInfo.FinishName;
		ChangeGroupFinish (InteractionManager.Instance.CurrentSelectedProduct, finTexture, finParentName, finName);
	}

	/// <summary>
	/// Visits every product of the group families except selProd. Wardrobe-type products take the
	/// exact finish. Other products go through ChangeFinish(ProductBehaviour), which reads the
	/// current wardrobe finish from ConfigManager and picks a compatible one.
	/// </summary>
	void ChangeGroupFinish(ProductBehaviour selProd, Texture2D finTexture, string finishParentName, string finishName){
		ProductInfo.ProductFamily[] families = GetWardrobeGroupFamilies ();
		foreach (var family in families) {
			ProductBehaviour[] prodList = ConfigManager.Instance.GetProductListOfType (family);
			//Get all wardrobes
			foreach (ProductBehaviour prod in prodList) {
				if (selProd == prod)
					continue;//skip if product is the selected product
				if (IsWardrobeFinish (prod)) {
					prod.ChangeFinish (finTexture, ConfigManager.Instance.CreateFullFinishString (finishParentName, finishName));
				}
				else {
					ChangeFinish (prod);
				}
			}
		}
	}

	void FindFirstParent(ProductBehaviour product, string finishName, ref Texture2D finishTexture, ref string finishFamily){
		ProductFinishPair pair = Array.Find (m_FinishList, x=> x.Family==product.Info.Family);

		bool found = false;
		//Find the first parent that has the same finish name
		foreach (FinishParent parent in pair.FinishParentList) {
			foreach (FinishInfo finish in parent.Finishes) {
				if (finish.FinishName == finishName) {
					finishTexture = Resources.Load<Texture2D>(m_FinishTexturesPath+(finish.SwatchTex.name));
					finishFamily = parent.FinishParentName;
					found = true;
					break;
				}

				if(found)
					break;
			}
			if(found)
				break;
		}
	}

	//Change the finish of the specified product (only ProductBehaviour)
	public void ChangeFinish(ProductBehaviour product){
		string currFamily = ConfigManager.Instance.GetCurrentFinishFamily (ProductInfo.ProductFamily.Wardrobe);
		string currFinishName = ConfigManager.Instance.GetCurrentFinishName (ProductInfo.ProductFamily.Wardrobe);
		if (!IsWardrobeFinish (product)) {
			string currWardrobeFinish = ConfigManager.Instance.GetCurrentFinish(ProductInfo.ProductFamily.Wardrobe);
			string[] fullFinishNameList = FinishMapping.Instance.GetFinishList(currWardrobeFinish, product.Info.Family
				,product.Info.Family == ProductInfo.ProductFamily.Bookshelf && product.Info.OptionNum == 3?"Bookshelf3":string.Empty);

			currWardrobeFinish = ConfigManager.Instance.GetCurrentFinish(ProductInfo.ProductFamily.Wardrobe);
			// Example: if the mapping for this family lists two finishes and neither equals the
			// wardrobe's, the first listed entry is split into family and name and used instead.
			if (Array.FindIndex (fullFinishNameList, x => x == currWardrobeFinish) < 0) {
				ConfigManager.Instance.GetFinishStringSplit (fullFinishNameList[0], ref currFamily, ref currFinishName);
			}

		}

		Texture2D finishTexture = null;
		ProductFinishPair pair = null;
		if (m_KidsWardrobeMode) {
			pair = Array.Find (m_FinishList, x => x.Family == ProductInfo.ProductFamily.KidsWardrobe);
		} else {
			pair =  Array.Find (m_FinishList, x => x.Family == ProductInfo.ProductFamily.Wardrobe);//force a different category apart from kids wardrobes
		}

		bool isSwitched=false;
		// Outside kids mode, the "kidswardrobes" category never matches, even if it is the current
		// family.
		int finFamIdx = Array.FindIndex(pair.FinishParentList, x=>x.FinishParentName == currFamily && (m_KidsWardrobeMode || x.FinishParentName != "kidswardrobes" ));
		// Example: if the family is found at index 2 but the finish name is not in it, finFamIdx
		// stays 2 and finIdx becomes 0. The first finish of that category is then used, and
		// isSwitched is set.
		if (finFamIdx < 0) {
			finFamIdx = 0;
			isSwitched = true;
		}
			
		int finIdx = Array.FindIndex(pair.FinishParentList[finFamIdx].Finishes, x=>x.FinishName == currFinishName);
		if (finIdx < 0) {
			finIdx = 0;
			isSwitched = true;
		}
		// After a fallback, the names are rewritten to what was actually chosen, so the stored
		// strings and the texture agree.
		if (isSwitched) {
			currFamily = pair.FinishParentList [finFamIdx].FinishParentName;
			currFinishName = pair.FinishParentList [finFamIdx].Finishes [finIdx].FinishName;
			if (FinishManager.Instance.KidsWardrobeMode) {
				DecalsManager.Instance.FinishChanged (currFinishName);
			}
		}
		finishTexture = Resources.Load<Texture2D>(m_FinishTexturesPath+(pair.FinishParentList [finFamIdx].Finishes [finIdx].SwatchTex.name));


		product.ChangeFinish(finishTexture, ConfigManager.Instance.CreateFullFinishString(currFamily,currFinishName));
		product.ChangeFinish2 (finishTexture, ConfigManager.Instance.CreateFullFinishString (currFamily, currFinishName));
		// Only a fallback triggers a group update. It passes this product as the one to skip, so
		// the others are brought in line with the substituted finish.
		if (isSwitched) {
			ChangeGroupFinish (product, finishTexture, currFamily, currFinishName);
		}
		UsPriceCalculator.Instance.CalculatePrice ();
	}

	/// <summary>
	/// Returns new FinishParent copies, each holding only the Wardrobe-catalog finishes whose
	/// combined string appears in fullFinishNameList. Catalog order is kept, and categories with no
	/// match are left out. An empty input gives an empty array, and a name listed twice adds its
	/// finish twice.
	/// </summary>
	FinishParent[] GetFinishList(string[] fullFinishNameList){
		ProductFinishPair pair = Array.Find (m_FinishList, x=> x.Family==ProductInfo.ProductFamily.Wardrobe);

		List<FinishParent> filteredList = new List<FinishParent> ();
		foreach (FinishParent parent in pair.FinishParentList) {
			foreach (FinishInfo finish in parent.Finishes) {
				foreach (string fullFinishName in fullFinishNameList) {
					if (ConfigManager.Instance.CreateFullFinishString (parent.FinishParentName, finish.FinishName) == fullFinishName) {
						FinishParent existingParent = filteredList.Find (x => x.FinishParentName == parent.FinishParentName);
						if (existingParent == null) {
							existingParent = new FinishParent ();
							existingParent.FinishParentName = parent.FinishParentName;
							existingParent.FinishOrder = parent.FinishOrder;
							existingParent.Finishes = new FinishInfo[0];
							filteredList.Add (existingParent);
						}

						// Finishes is an array, so each match rebuilds it with one more element.
						List<FinishInfo> parentFinishList = new List<FinishInfo> (existingParent.Finishes);
						parentFinishList.Add (finish);

						existingParent.Finishes = parentFinishList.ToArray ();
					}
				}
			}
		}
		return filteredList.ToArray ();
	}

	/// <summary>
	/// Same copying scheme as GetFinishList, but the inner test compares each finish with each name
	/// in the list one at a time.
	/// </summary>
	FinishParent[] GetFinishListExcept(string[] fullFinishNameList){
		ProductFinishPair pair = Array.Find (m_FinishList, x=> x.Family==ProductInfo.ProductFamily.Wardrobe);

		List<FinishParent> filteredList = new List<FinishParent> ();
		foreach (FinishParent parent in pair.FinishParentList) {
			foreach (FinishInfo finish in parent.Finishes) {
				foreach (string fullFinishName in fullFinishNameList) {
					if (ConfigManager.Instance.CreateFullFinishString (parent.FinishParentName, finish.FinishName) != fullFinishName) {
						FinishParent existingParent = filteredList.Find (x => x.FinishParentName == parent.FinishParentName);
						if (existingParent == null) {
							existingParent = new FinishParent ();
							existingParent.FinishParentName = parent.FinishParentName;
							existingParent.FinishOrder = parent.FinishOrder;
							existingParent.Finishes = new FinishInfo[0];
							filteredList.Add (existingParent);
						}

						List<FinishInfo> parentFinishList = new List<FinishInfo> (existingParent.Finishes);
						parentFinishList.Add (finish);

						existingParent.Finishes = parentFinishList.ToArray ();
					}
				}
			}
		}
		return filteredList.ToArray ();
	}
	#endregion


	#region Useful Methods

	/// <summary>
	/// True for exactly six families; these take the shared wardrobe finish directly rather than a
	/// mapped one.
	/// </summary>
	public bool IsWardrobeFinish(ProductBehaviour product) {
		return
			product.Info.Family == ProductInfo.ProductFamily.Wardrobe ||
			product.Info.Family == ProductInfo.ProductFamily.CornerWardrobe ||
			product.Info.Family == ProductInfo.ProductFamily.Loft ||
			product.Info.Family == ProductInfo.ProductFamily.HangingLoft ||
			product.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft ||
			product.Info.Family == ProductInfo.ProductFamily.KidsWardrobe;
	}

	/// <summary>
	/// The ten families whose products are updated by ChangeGroupFinish; it includes non-wardrobe
	/// families such as Dresser and Bookshelf, which are updated through the mapping.
	/// </summary>
	ProductInfo.ProductFamily[] GetWardrobeGroupFamilies(){
		ProductInfo.ProductFamily[] families = new ProductInfo.ProductFamily[]{
			ProductInfo.ProductFamily.Wardrobe, 
			ProductInfo.ProductFamily.CornerWardrobe, 
			ProductInfo.ProductFamily.Dresser,
			ProductInfo.ProductFamily.Bookshelf,
			ProductInfo.ProductFamily.BaseTVUnit,
			ProductInfo.ProductFamily.Studytable,
			ProductInfo.ProductFamily.HangingLoft,
			ProductInfo.ProductFamily.CornerWardrobeLoft,
			ProductInfo.ProductFamily.Loft,
			ProductInfo.ProductFamily.KidsWardrobe 
		};
		return families;
	}

	/// <summary>
	/// True only when the selected product is not wardrobe-type, the current wardrobe finish starts
	/// with the given prefix, and the product is a study table or an option-3 bookshelf.
	/// </summary>
	public bool RequireFinish2UI() {

		ProductBehaviour currProd = InteractionManager.Instance.CurrentSelectedProduct;
		if (IsWardrobeFinish (currProd)) 
			return false;
		
		string currWardrobeFinish = ConfigManager.Instance.GetCurrentFinish(ProductInfo.ProductFamily.Wardrobe);
		if (!currWardrobeFinish.StartsWith ("Bonneville"))
			return false;
		
		//if product is study table
		if (currProd.Info.Family == ProductInfo.ProductFamily.Studytable)
			return true;

		if (currProd.Info.Family == ProductInfo.ProductFamily.Bookshelf && currProd.Info.OptionNum == 3)
			return true;


		return false;
	}

	/// <summary>
	/// Two finish families map to fixed exposed-side finishes and return at once. Any other family
	/// continues to the product-family rules below.
	/// </summary>
	public string GetExposedSideFinish(ProductInfo info){
        switch (info.FinishFamily)
        {
            case "Bonneville":
                return "Ross~Champagne";
            case "MacKenzie":
                switch (info.FinishOnly)
                {
                    case "Walnut+Bronze":
                    case "Bronze+Walnut":
                    case "Walnut+Champagne":
                        return "Daintree~Walnut";
                    case "Wenge+Silver":
                    case "Silver+Wenge":
                        return "Daintree~Wenge";
                    case "Champagne+Walnut":
                    case "Champagne+Wenge":
                    case "Champagne+Tan":
                    default:
                        return "Ross~Champagne";
                }
        }

		if (info.Family == ProductInfo.ProductFamily.Studytable) {
			return info.Finish2;
		}
		if (info.Family == ProductInfo.ProductFamily.StudyWallUnit) {
			// A study wall unit borrows the secondary finish of the first study table, so at least
			// one study table must exist.
			return ConfigManager.Instance.GetProductListOfType (ProductInfo.ProductFamily.Studytable) [0].Info.Finish2;
		}
		if (info.Family == ProductInfo.ProductFamily.WallUnit) {
			// A wall unit borrows the primary finish of the first base TV unit, so at least one
			// must exist.
			return ConfigManager.Instance.GetProductListOfType (ProductInfo.ProductFamily.BaseTVUnit) [0].Info.Finish;
		}

        return info.Finish;
	}

	/// <summary>
	/// Only one finish family is remapped, by its FinishOnly part, with unlisted combinations
	/// falling to the default; any other family keeps the product's own finish.
	/// </summary>
	public string GetLoftShutterFinish(ProductInfo info){
		string finishString = string.Empty;
		if (info.FinishFamily == "MacKenzie") {
			switch (info.FinishOnly) {
            case "Bronze+Walnut":       finishString = "Bonneville~Bronze";     break;
            case "Silver+Wenge":        finishString = "Bonneville~Silver";     break;
			case "Walnut+Bronze":       
			case "Walnut+Champagne":    finishString = "Daintree~Walnut";       break;
			case "Wenge+Silver":        finishString = "Daintree~Wenge";        break;
            case "Champagne+Walnut":
			case "Champagne+Wenge":
			case "Champagne+Tan":
			default:                    finishString = "Ross~Champagne";        break;
			}
		} else {
			finishString = info.Finish;
		}
		return finishString;
	}
	#endregion

	#region Data Classes
	[Serializable]
	public class FinishOptionsPair{
		public string MainFinish;
		public string[] Options;
	}

	[Serializable]
	public class ProductFinishPair{
		public ProductInfo.ProductFamily Family;
		public FinishParent[] FinishParentList;
	}

	[Serializable]
	public class FinishParent{
		public string FinishParentName;
		public int FinishOrder;
		public FinishInfo[] Finishes;
	}

	[Serializable]
	public class FinishInfo{
		public string FinishName;
		public Texture2D SwatchTex;
	}
	#endregion
}
