/*
 * Builds the list of stock codes, with a quantity for each, that make up one configured furniture
 * product, and keeps that list on this component in m_SKUList. GenerateSKUCodes clears the list
 * and then dispatches on the product family to one Generate method. Most methods build each code
 * by appending fixed literal segments to segments looked up through SKUCodeGenerator from the
 * product's size, door style, global material and finish. Per-part quantities mostly come from
 * BundlePartsManager, with adjacency counts from ProductManager. TV units and study tables also
 * regenerate the list held by their attached wall unit's own SKUInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SKUInfo : MonoBehaviour
{
	private static Dictionary<string, int> skuNumOfShelvesOfAWWardrobeWithTwoDoorChk001;

	private static Dictionary<string, int> skuNumOfShelvesOfAWWardrobeWithTwoDoorChk011;

	private static Dictionary<string, int> skuNumOfShelvesOfAWWardrobeWithTwoDoorChk100;

	private static Dictionary<string, int> skuNumOfShelvesOfAWWardrobeWithTwoDoorChk101;

	private static Dictionary<string, int> skuNumOfShelvesOfAWWardrobeWithTwoDoorChk111;

	private static Dictionary<string, int> skuNumOfShelvesOfAWWardrobeWithoutTwoDoor;

	private static Dictionary<string, int> skuNumOfDrawersOfAWWardrobeWithTwoDoorChk111;

	private static Dictionary<string, int> skuNumOfDrawersOfAWWardrobeWithTwoDoorChk101;

	private static Dictionary<string, int> skuNumOfDrawersOfAWWardrobeWithTwoDoorChk100H1;

	private static Dictionary<string, int> skuNumOfDrawersOfAWWardrobeWithTwoDoorChk100H2;

	private static Dictionary<string, int> skuNumOfDrawersOfAWWardrobeWithoutTwoDoorChk01;

	/// <summary>
	/// Maps each generated code to its quantity. Entries are added with Dictionary.Add, which
	/// throws on a key already present, so every code built within one generation pass must be
	/// distinct unless the code first checks ContainsKey and increments.
	/// </summary>
	protected Dictionary<string, int> m_SKUList = new Dictionary<string, int>();

	/// <summary>
	/// Returns the live dictionary instance, not a copy, so a caller holding it sees it emptied and
	/// refilled by the next GenerateSKUCodes call.
	/// </summary>
	public Dictionary<string, int> SKUList
	{
		get
		{
			return m_SKUList;
		}
	}

	/// <summary>
	/// Rebuilds the code list for one product: exactly one family branch runs, and families not
	/// listed here leave the list empty after the Clear.
	/// </summary>
	public void GenerateSKUCodes(ProductBehaviour product)
	{
		// Clearing first means each call describes only the current configuration; without it
		// codes from an earlier call would remain, and re-adding the same codes would throw on
		// duplicate keys.
		m_SKUList.Clear();
		if (product.Info.Family == ProductInfo.ProductFamily.Wardrobe)
		{
			GenerateWardrobeSKUs(product);
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.CornerWardrobe)
		{
			GenerateCornerWardrobeSKUs(product);
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.Loft)
		{
			// A Loft product must be a WardrobeLoftBehaviour, because the 'as' cast gives null
			// otherwise and reading OnTopOfNewOffering then throws. A loft flagged as sitting on
			// top of the new offering is priced as a hanging box loft instead of a
			// carcass-and-parts loft.
			if ((product as WardrobeLoftBehaviour).OnTopOfNewOffering)
			{
				GenerateHangingLoftSKUs(product);
			}
			else
			{
				GenerateLoftSKUs(product);
			}
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.HangingLoft)
		{
			GenerateHangingLoftSKUs(product);
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
		{
			GenerateCornerLoftSKUs(product);
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.Bookshelf)
		{
			GenerateBookshelfSKUs(product);
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.Dresser)
		{
			GenerateDresserSKUs(product);
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.BaseTVUnit)
		{
			GenerateBaseTVUnitSKUs(product);
			// The wall unit's codes go into the wall unit's own SKUInfo list, not into this one,
			// so a caller wanting the whole TV unit must read both lists.
			if (product.GetComponent<TVUnitBehaviour>().WallUnitModelObj != null)
			{
				ProductBehaviour wallUnit = product.GetComponent<TVUnitBehaviour>().WallUnitModelObj.GetComponent<WallUnitBehaviour>();
				product.GetComponent<TVUnitBehaviour>().WallUnitModelObj.SkuInfo.GenerateSKUCodes(wallUnit);
			}
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.WallUnit)
		{
			// A wall unit with OptionNum 3 gets no code, so its list stays empty after the Clear.
			if (product.Info.OptionNum != 3)
			{
				GenerateTVWallUnitSKUs(product);
			}
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.Studytable)
		{
			GenerateStudyTableSKUs(product);
			if (product.GetComponent<StudyTableBehaviour>().WallUnitModelObj != null)
			{
				ProductBehaviour studyWallUnit = product.GetComponent<StudyTableBehaviour>().WallUnitModelObj.GetComponent<StudyWallUnitBehaviour>();
				product.GetComponent<StudyTableBehaviour>().WallUnitModelObj.SkuInfo.GenerateSKUCodes(studyWallUnit);
			}
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.StudyWallUnit)
		{
			// A study wall unit with OptionNum 0 gets no code and its list stays empty.
			if (product.Info.OptionNum != 0)
			{
				GenerateStudyWallUnitSKUs(product);
			}
		}
		else if (product.Info.Family == ProductInfo.ProductFamily.KidsWardrobe)
		{
			GenerateKidsWardrobeSKUs(product);
		}
	}

	/// <summary>
	/// Produces a single code with quantity 1 for a study wall unit, with the height and depth
	/// segments fixed as literals instead of taken from the product's dimensions.
	/// </summary>
	private void GenerateStudyWallUnitSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += "WU";
		// The option is written as a leading zero plus the number, so option 3 gives "03"; this
		// two-character segment holds only for options 0 to 9, since 12 would give "012".
		text += $"0{info.OptionNum}";
		text += "H1";
		text += "D1";
		text += Singleton<SKUCodeGenerator>.Instance.GetStudyTableWidthCode(info.Width.ToString());
		// Picks the material key: under the PLPB global material it is "PLPB" when FinishManager
		// treats the finish as a wardrobe finish and "MDF" otherwise, and under any other global
		// material it is "Plywood".
		string valueToSearch = (Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB) ? (Singleton<FinishManager>.Instance.IsWardrobeFinish(product) ? "PLPB" : "MDF") : "Plywood";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(valueToSearch);
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("Study wall unit SKU code : " + text);
		// The list was just cleared and this is the only entry, so Add cannot hit a duplicate
		// here.
		m_SKUList.Add(text, 1);
	}

	/// <summary>
	/// Builds the study table base unit code the same way as the study wall unit, but with real
	/// depth and width segments.
	/// </summary>
	private void GenerateStudyTableSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += "BU";
		text += $"0{info.OptionNum}";
		// The height segment is looked up from the literal "1800" whatever info.Height is, so
		// study tables of any height share this segment.
		text += Singleton<SKUCodeGenerator>.Instance.GetHeightCode("1800");
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetStudyTableWidthCode(info.Width.ToString());
		string valueToSearch = (Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB) ? (Singleton<FinishManager>.Instance.IsWardrobeFinish(product) ? "PLPB" : "MDF") : "Plywood";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(valueToSearch);
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("Study table SKU code : " + text);
		m_SKUList.Add(text, 1);
	}

	/// <summary>
	/// Builds the TV wall unit code, using the base TV unit height and width tables.
	/// </summary>
	private void GenerateTVWallUnitSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += "WU";
		text += $"0{info.OptionNum}";
		// The height and depth segments come from the fixed values "600" and "500", not from the
		// wall unit's own dimensions.
		text += Singleton<SKUCodeGenerator>.Instance.GetBaseTVUnitHeightCode("600");
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode("500");
		text += Singleton<SKUCodeGenerator>.Instance.GetBaseTVUnitWidthCode(info.Width.ToString());
		string valueToSearch = (Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB) ? (Singleton<FinishManager>.Instance.IsWardrobeFinish(product) ? "PLPB" : "MDF") : "Plywood";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(valueToSearch);
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("TV wall unit SKU code : " + text);
		m_SKUList.Add(text, 1);
	}

	/// <summary>
	/// Builds the base TV unit code from the unit's real height, depth and width; the caller then
	/// handles any attached wall unit separately.
	/// </summary>
	private void GenerateBaseTVUnitSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += "BU";
		text += $"0{info.OptionNum}";
		text += Singleton<SKUCodeGenerator>.Instance.GetBaseTVUnitHeightCode(info.Height.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetBaseTVUnitWidthCode(info.Width.ToString());
		string valueToSearch = (Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB) ? (Singleton<FinishManager>.Instance.IsWardrobeFinish(product) ? "PLPB" : "MDF") : "Plywood";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(valueToSearch);
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("Base TV Unit SKU code : " + text);
		m_SKUList.Add(text, 1);
	}

	/// <summary>
	/// Builds one dresser code, with "00" in the slot where TV and study units put "BU" or "WU".
	/// </summary>
	private void GenerateDresserSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += "00";
		text += $"0{info.OptionNum}";
		text += Singleton<SKUCodeGenerator>.Instance.GetHeightCode(info.Height.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetDresserWidthCode(info.Width.ToString());
		string valueToSearch = (Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB) ? (Singleton<FinishManager>.Instance.IsWardrobeFinish(product) ? "PLPB" : "MDF") : "Plywood";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(valueToSearch);
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("Dresser SKU code : " + text);
		m_SKUList.Add(text, 1);
	}

	/// <summary>
	/// Builds one bookshelf code, which differs from the dresser only in using the
	/// bookshelf-specific depth and width tables.
	/// </summary>
	private void GenerateBookshelfSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += "00";
		text += $"0{info.OptionNum}";
		text += Singleton<SKUCodeGenerator>.Instance.GetHeightCode(info.Height.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetBookshelfDepthCode(info.Depth.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetBookshelfWidthCode(info.Width.ToString());
		string valueToSearch = (Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB) ? (Singleton<FinishManager>.Instance.IsWardrobeFinish(product) ? "PLPB" : "MDF") : "Plywood";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(valueToSearch);
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("Bookshelf SKU code : " + text);
		m_SKUList.Add(text, 1);
	}

	/// <summary>
	/// Assembles the kids wardrobe bill of parts; which parts appear depends on the TwoDoor flag
	/// together with OptionNum, and most quantities come from BundlePartsManager by part name.
	/// </summary>
	private void GenerateKidsWardrobeSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		// The carcass line is added first and unconditionally; its quantity is whatever
		// BundlePartsManager reports for "Carcass".
		m_SKUList.Add(GetCarcassSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Carcass"));
		int numShelves = Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Shelves1");
		// Extra shelves chosen by the user, held in an optional AdtnlShelvesInfo component, are
		// added to the bundle's first-shelf count so both end up on one code.
		if (product.GetComponent<AdtnlShelvesInfo>() != null)
		{
			numShelves += product.GetComponent<AdtnlShelvesInfo>().NumShelves;
		}
		m_SKUList.Add(GetShelves1SKUs(info), numShelves);
		// Second shelves are skipped only for a single-door option 2 and a two-door option 1.
		if ((!info.TwoDoor && info.OptionNum != 2) || (info.TwoDoor && info.OptionNum != 1))
		{
			m_SKUList.Add(GetShelves2SKUs(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Shelves2"));
		}
		// Third shelves appear for a single-door option 0 and for two-door options 0 and 1; the
		// same test gates the H3 external drawer further down.
		if ((!info.TwoDoor && info.OptionNum == 0) || (info.TwoDoor && (info.OptionNum == 0 || info.OptionNum == 1)))
		{
			m_SKUList.Add(GetShelves3SKUs(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Shelves3"));
		}
		// GetKidsWardrobeDrawerSKU returns an empty string for layouts without internal drawers,
		// and this check keeps that empty key out of the list.
		string drawerSKU = GetKidsWardrobeDrawerSKU(info);
		if (drawerSKU != string.Empty)
		{
			m_SKUList.Add(drawerSKU, Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Drawers"));
		}
		// Every two-door layout except option 3 gets an interior partition; two-door option 3 gets
		// a dummy panel instead, added below.
		if (info.TwoDoor && info.OptionNum != 3)
		{
			m_SKUList.Add(GetKidsWardrobeInteriorPartitionSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "InternalPartition"));
		}
		// Each adjacent wardrobe turns one exposed side into a common side, so the exposed side
		// quantity is the bundle count minus that number. For example, a bundle count of 2 with
		// one neighbour gives 1 exposed side and 1 common side. A zero or negative neighbour count
		// adds no common side line.
		int numOfAdjacentWardrobes = Singleton<ProductManager>.Instance.GetNumOfAdjacentWardrobes(product);
		int numCommonSides = (numOfAdjacentWardrobes <= 0) ? 0 : numOfAdjacentWardrobes;
		m_SKUList.Add(GetExposedSideSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "ExposedSides") - numCommonSides);
		if (numCommonSides > 0)
		{
			m_SKUList.Add(GetCommonSideSKU(info), numCommonSides);
		}
		m_SKUList.Add(GetShuttersSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Shutters"));
		// Skirting is left out only for single-door options 1 and 2.
		if (info.TwoDoor || (info.OptionNum != 1 && info.OptionNum != 2))
		{
			m_SKUList.Add(GetSkirtingSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Skirting"));
		}
		if (info.TwoDoor && info.OptionNum == 3)
		{
			m_SKUList.Add(GetInternalDrawerDummyPanel(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "DummyPanel"));
		}
		// Two-door option 0 is the only layout with H1 and H2 external drawers; H3 external
		// drawers follow the third-shelf rule.
		if (info.TwoDoor && info.OptionNum == 0)
		{
			m_SKUList.Add(GetExternalDrawerSKU(info, "H1"), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "ExternalDrawer1"));
			m_SKUList.Add(GetExternalDrawerSKU(info, "H2"), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "ExternalDrawer2"));
		}
		if ((!info.TwoDoor && info.OptionNum == 0) || (info.TwoDoor && (info.OptionNum == 0 || info.OptionNum == 1)))
		{
			m_SKUList.Add(GetExternalDrawerSKU(info, "H3"), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "ExternalDrawer3"));
		}
		// Trolley parts are listed for single-door layouts other than option 3.
		if (!info.TwoDoor && info.OptionNum != 3)
		{
			m_SKUList.Add(GetTrolleySKU(), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Trolley"));
		}
		// Knobs, hinges, channels, handles, locks and hanger rods are listed for every kids
		// wardrobe, even if their bundle count is zero.
		m_SKUList.Add(GetKnobsSKU(), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Knobs"));
		m_SKUList.Add(GetHingesSKU(), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Hinges"));
		m_SKUList.Add(GetChannelsSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Channels"));
		m_SKUList.Add(GetDrawerHandlesSKU(), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Handles"));
		m_SKUList.Add(GetLocksSKU(), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Locks"));
		m_SKUList.Add(GetHangerRodsSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "HangerRods"));
		if (info.TwoDoor)
		{
			m_SKUList.Add(GetTowerboltSKU(), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "TowerBolt"));
		}
		// Decal codes are read from both door objects; an empty string means that door carries no
		// decal.
		string decalSKU = Singleton<DecalsManager>.Instance.GetDecalSKU(product.LeftDoorObject);
		string decalSKU2 = Singleton<DecalsManager>.Instance.GetDecalSKU(product.RightDoorObject);
		if (info.TwoDoor)
		{
			if (decalSKU != string.Empty)
			{
				m_SKUList.Add(decalSKU, 1);
			}
			if (decalSKU2 != string.Empty)
			{
				// When both doors carry the same decal the second door increments the existing
				// entry instead of calling Add, so matching decals give one code with quantity 2
				// and do not throw on a duplicate key.
				if (m_SKUList.ContainsKey(decalSKU2))
				{
					m_SKUList[decalSKU2]++;
				}
				else
				{
					m_SKUList.Add(decalSKU2, 1);
				}
			}
		}
		else if (info.HandleOnLeft)
		{
			// A single-door wardrobe with the handle on the left takes its decal from the right
			// door object.
			if (decalSKU2 != string.Empty)
			{
				m_SKUList.Add(decalSKU2, 1);
			}
		}
		else if (decalSKU != string.Empty)
		{
			// Otherwise a single-door wardrobe takes its decal from the left door object.
			m_SKUList.Add(decalSKU, 1);
		}
	}

	/// <summary>
	/// Assembles the standard wardrobe bill of parts; layout is chosen by the TwoDoor flag and
	/// InteriorIndex, door parts by DoorStyle, mirror count and finish family.
	/// </summary>
	private void GenerateWardrobeSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		m_SKUList.Add(GetCarcassSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Carcass"));
		int numShelves = Singleton<BundlePartsManager>.Instance.GetNumParts(info, "H1Shelves");
		// At heights 1800 and 1950 the first-shelf count is reduced below the bundle value. For
		// example, a two-door wardrobe at 1800 with interior 2 or 4 loses 2 shelves, and with
		// interior 0, 1 or 3 loses 1. A single-door wardrobe loses 1 for interiors 0, 2 or 3 and
		// keeps the full count for any other interior.
		if (info.Height == 1800f || info.Height == 1950f)
		{
			if (!info.TwoDoor)
			{
				if (info.InteriorIndex == 0 || info.InteriorIndex == 2 || info.InteriorIndex == 3)
				{
					numShelves--;
				}
			}
			else if (info.InteriorIndex == 0 || info.InteriorIndex == 1 || info.InteriorIndex == 3)
			{
				numShelves--;
			}
			else
			{
				numShelves -= 2;
			}
		}
		if (product.GetComponent<AdtnlShelvesInfo>() != null)
		{
			numShelves += product.GetComponent<AdtnlShelvesInfo>().NumShelves;
		}
		m_SKUList.Add(GetShelvesSKU(info, "H1"), numShelves);
		// Second-height shelves are skipped only for a single-door wardrobe with interior 3.
		if (info.TwoDoor || info.InteriorIndex != 3)
		{
			m_SKUList.Add(GetShelvesSKU(info, "H2"), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "H2Shelves"));
		}
		// Single-door interior 1 uses the H3 drawer code while still taking its quantity from
		// "H2Drawers". Two-door interior 3 lists H2 and H1 drawers, and every other layout lists
		// H2 drawers only.
		if (!info.TwoDoor && info.InteriorIndex == 1)
		{
			m_SKUList.Add(GetDrawersSKU(info, "H3"), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "H2Drawers"));
		}
		else if (info.TwoDoor && info.InteriorIndex == 3)
		{
			m_SKUList.Add(GetDrawersSKU(info, "H2"), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "H2Drawers"));
			m_SKUList.Add(GetDrawersSKU(info, "H1"), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "H1Drawers"));
		}
		else
		{
			m_SKUList.Add(GetDrawersSKU(info, "H2"), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "H2Drawers"));
		}
		// Internal partitions exist only in two-door interiors 2 and 4, which are also the cases
		// where GetShelfWidth halves the shelf width.
		if (info.TwoDoor && (info.InteriorIndex == 2 || info.InteriorIndex == 4))
		{
			m_SKUList.Add(GetInternalPartitionSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "InternalPartitions"));
		}
		int numOfAdjacentWardrobes = Singleton<ProductManager>.Instance.GetNumOfAdjacentWardrobes(product);
		int numCommonSides = (numOfAdjacentWardrobes <= 0) ? 0 : numOfAdjacentWardrobes;
		m_SKUList.Add(GetExposedSideSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "ExposedSides") - numCommonSides);
		if (numCommonSides > 0)
		{
			m_SKUList.Add(GetCommonSideSKU(info), numCommonSides);
		}
		// Shutter lines depend on door style and mirrors. The mirror variant is requested only
		// when the finish family is not the named one tested here; for that family the mirror
		// variant is the plain shutter code.
		if (info.DoorStyle == ProductInfo.DoorType.Swinging)
		{
			if (product.NumMirrors <= 0)
			{
				m_SKUList.Add(GetShuttersSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Shutters"));
			}
			else if (info.TwoDoor)
			{
				// One mirror on a two-door wardrobe means one plain shutter and one mirrored
				// shutter. When the mirror code equals the plain code, which happens for the
				// excluded finish family, ContainsKey finds it and the plain entry rises to 2
				// instead of Add throwing.
				if (product.NumMirrors == 1)
				{
					m_SKUList.Add(GetShuttersSKU(info), 1);
					string mirrorShutterSKU = GetShuttersSKU(info, info.FinishFamily != "Bonneville");
					if (!m_SKUList.ContainsKey(mirrorShutterSKU))
					{
						m_SKUList.Add(mirrorShutterSKU, 1);
					}
					else
					{
						m_SKUList[mirrorShutterSKU]++;
					}
				}
				else
				{
					// Two or more mirrors on a two-door wardrobe put every shutter on the mirror
					// code with the bundle's shutter count.
					m_SKUList.Add(GetShuttersSKU(info, info.FinishFamily != "Bonneville"), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Shutters"));
				}
			}
			else
			{
				m_SKUList.Add(GetShuttersSKU(info, info.FinishFamily != "Bonneville"), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Shutters"));
			}
		}
		else if (product.NumMirrors > 0)
		{
			// Non-swinging doors always get a single shutter line of quantity 1, mirrored when the
			// product has any mirror.
			m_SKUList.Add(GetShuttersSKU(info, info.FinishFamily != "Bonneville"), 1);
		}
		else
		{
			m_SKUList.Add(GetShuttersSKU(info), 1);
		}
		// Hinges are listed for every door style except sliding.
		if (info.DoorStyle != ProductInfo.DoorType.Sliding)
		{
			m_SKUList.Add(GetHingesSKU(), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Hinges"));
		}
		// Channels and drawer handles share the rule used for second shelves: skipped only for
		// single-door interior 3.
		if (info.TwoDoor || info.InteriorIndex != 3)
		{
			m_SKUList.Add(GetChannelsSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Channels"));
		}
		if (info.TwoDoor || info.InteriorIndex != 3)
		{
			m_SKUList.Add(GetDrawerHandlesSKU(), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "DrawerHandles"));
		}
		// Door handles are omitted for sliding doors and for two named finish families.
		if (info.DoorStyle != ProductInfo.DoorType.Sliding && info.FinishFamily != "Bonneville" && info.FinishFamily != "MacKenzie")
		{
			m_SKUList.Add(GetDoorHandlesSKU(), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "DoorHandles"));
		}
		// The lock count drops by one in the same cases that lose door handles. If that leaves
		// zero or less, no lock line is added, so a bundle count of 1 for a sliding wardrobe gives
		// no locks.
		int numLocks = Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Locks");
		if (info.DoorStyle == ProductInfo.DoorType.Sliding || info.FinishFamily == "Bonneville" || info.FinishFamily == "MacKenzie")
		{
			numLocks--;
		}
		if (numLocks > 0)
		{
			m_SKUList.Add(GetLocksSKU(), numLocks);
		}
		// Hanger rods are skipped for single-door interior 1 and two-door interior 2.
		if ((!info.TwoDoor && info.InteriorIndex != 1) || (info.TwoDoor && info.InteriorIndex != 2))
		{
			m_SKUList.Add(GetHangerRodsSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "HangerRods"));
		}
		// Tower bolts are listed only for two-door, non-sliding wardrobes outside the one named
		// finish family.
		if (info.TwoDoor && info.FinishFamily != "Bonneville" && info.DoorStyle != ProductInfo.DoorType.Sliding)
		{
			m_SKUList.Add(GetTowerboltSKU(), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "TowerBolts"));
		}
		m_SKUList.Add(GetSkirtingSKU(info), Singleton<BundlePartsManager>.Instance.GetNumParts(info, "Skirtings"));
	}

	/// <summary>
	/// Builds a carcass code: family code, then a door-style code for wardrobes and kids wardrobes
	/// or "LW" for corner wardrobes, then "CC" and the height and depth segments.
	/// </summary>
	private string GetCarcassSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		if (info.Family == ProductInfo.ProductFamily.Wardrobe || info.Family == ProductInfo.ProductFamily.KidsWardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.DoorStyle.ToString());
		}
		else if (info.Family == ProductInfo.ProductFamily.CornerWardrobe)
		{
			text += "LW";
		}
		text += "CC";
		text += Singleton<SKUCodeGenerator>.Instance.GetHeightCode(info.Height.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		// Only wardrobe, kids wardrobe and corner wardrobe get a width segment, each from its own
		// width table; other families produce a code without one.
		if (info.Family == ProductInfo.ProductFamily.Wardrobe || info.Family == ProductInfo.ProductFamily.KidsWardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetCarcassWidthCode(info.Width.ToString());
		}
		else if (info.Family == ProductInfo.ProductFamily.CornerWardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetLWardrobeCarcassWidthCode(info.Width.ToString());
		}
		// The carcass uses the global material's enum name directly as the lookup key, unlike
		// exposed sides, which map it to "MDF" or "Plywood".
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Carcass SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Returns the width a single shelf spans. A two-door wardrobe with interior 2 or 4 is split in
	/// half, so a width of 1200 gives 600. A two-door interior outside 0 to 4 falls through the
	/// switch and returns 0.
	/// </summary>
	private float GetShelfWidth(ProductInfo info)
	{
		float result = 0f;
		if (info.TwoDoor)
		{
			switch (info.InteriorIndex)
			{
			case 0:
			case 1:
			case 3:
				result = info.Width;
				break;
			case 2:
			case 4:
				result = info.Width * 0.5f;
				break;
			}
		}
		else
		{
			result = info.Width;
		}
		return result;
	}

	/// <summary>
	/// Builds a shelf code for the given height segment. Any family other than Wardrobe gets "LW"
	/// in the door-style slot, and only wardrobes and corner wardrobes get a width segment.
	/// </summary>
	private string GetShelvesSKU(ProductInfo info, string shelfHeight)
	{
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		if (info.Family == ProductInfo.ProductFamily.Wardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.DoorStyle.ToString());
		}
		else
		{
			text += "LW";
		}
		text += "SH";
		text += shelfHeight;
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		if (info.Family == ProductInfo.ProductFamily.Wardrobe)
		{
			// For a wardrobe the width segment is chosen in order. Two-door interior 2 H2 shelves
			// use the full cabinet width, because in that interior the H2 shelf spans both halves.
			// Other two-door shelves narrower than 900 use the half-width table. For example,
			// width 1500 with interior 4 gives 750 and so the half-width code, while interior 0
			// gives 1500 and so the full-width code.
			if (info.TwoDoor && info.InteriorIndex == 2 && shelfHeight == "H2")
			{
				text += Singleton<SKUCodeGenerator>.Instance.GetFullWidthCode(info.Width.ToString());
			}
			else if (info.TwoDoor && GetShelfWidth(info) < 900f)
			{
				text += Singleton<SKUCodeGenerator>.Instance.GetHalfWidthCode(GetShelfWidth(info).ToString());
			}
			else
			{
				text += Singleton<SKUCodeGenerator>.Instance.GetFullWidthCode(GetShelfWidth(info).ToString());
			}
		}
		else if (info.Family == ProductInfo.ProductFamily.CornerWardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetLWardrobeCarcassWidthCode(info.Width.ToString());
		}
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Shelves SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Like GetShelfWidth, but only interior 4 halves the drawer width, so two-door interior 2
	/// drawers span the full width.
	/// </summary>
	private float GetDrawerWidth(ProductInfo info)
	{
		float result = 0f;
		if (info.TwoDoor)
		{
			switch (info.InteriorIndex)
			{
			case 0:
			case 1:
			case 2:
			case 3:
				result = info.Width;
				break;
			case 4:
				result = info.Width * 0.5f;
				break;
			}
		}
		else
		{
			result = info.Width;
		}
		return result;
	}

	/// <summary>
	/// Builds a drawer code, choosing the width table with the same half-versus-full rule as
	/// shelves; two-door interior 2 always takes the full-width table with the cabinet width.
	/// </summary>
	private string GetDrawersSKU(ProductInfo info, string drawerHeight)
	{
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.DoorStyle.ToString());
		text += "DR";
		text += drawerHeight;
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		if (info.TwoDoor && info.InteriorIndex == 2)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetFullWidthCode(info.Width.ToString());
		}
		else if (info.TwoDoor && GetDrawerWidth(info) < 900f)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetHalfWidthCode(GetDrawerWidth(info).ToString());
		}
		else
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetFullWidthCode(GetDrawerWidth(info).ToString());
		}
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Drawers SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Builds the internal partition code, with "00" in the width slot since the partition has no
	/// width variant.
	/// </summary>
	private string GetInternalPartitionSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.DoorStyle.ToString());
		text += "IP";
		text += Singleton<SKUCodeGenerator>.Instance.GetInternalPartitionHeightCode(GetInternalPartitionHeight(info));
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		text += "00";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Internal partition SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Maps the cabinet height to a partition height string: interior 2 uses one set of three
	/// values and every other interior uses another. Any height other than 1800, 1950 or 2100
	/// returns an empty string, which is then passed on to the height-code lookup.
	/// </summary>
	private string GetInternalPartitionHeight(ProductInfo info)
	{
		string result = string.Empty;
		if (info.InteriorIndex == 2)
		{
			switch (info.Height.ToString())
			{
			case "1800":
				result = "969";
				break;
			case "1950":
				result = "1116";
				break;
			case "2100":
				result = "1262";
				break;
			}
		}
		else
		{
			switch (info.Height.ToString())
			{
			case "1800":
				result = "1719";
				break;
			case "1950":
				result = "1865";
				break;
			case "2100":
				result = "2012";
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Builds an exposed side code, with "00" in the width slot and the side finish at the end.
	/// </summary>
	private string GetExposedSideSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.DoorStyle.ToString());
		text += "ES";
		text += Singleton<SKUCodeGenerator>.Instance.GetHeightCode(info.Height.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		text += "00";
		// Exposed sides use "MDF" under the PLPB material and "Plywood" otherwise, whatever the
		// finish.
		string valueToSearch = (Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB) ? "MDF" : "Plywood";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(valueToSearch);
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("Exposed side SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Common sides, shared with a neighbouring wardrobe, carry the global material code and "00"
	/// in place of a finish, so their code does not change with the finish.
	/// </summary>
	private string GetCommonSideSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.DoorStyle.ToString());
		text += "CS";
		text += Singleton<SKUCodeGenerator>.Instance.GetHeightCode(info.Height.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		text += "00";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Common side SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Builds a shutter code; with hasMirror set, a fixed mirror finish key replaces the product's
	/// own finish, so every mirrored shutter shares one finish segment.
	/// </summary>
	private string GetShuttersSKU(ProductInfo info, bool hasMirror = false)
	{
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.DoorStyle.ToString());
		text += "DO";
		// Kids wardrobe shutters take a height derived from the layout, which may be half the
		// cabinet height, rather than the cabinet height itself.
		if (info.Family == ProductInfo.ProductFamily.KidsWardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetHeightCode(GetKidsWardrobeHeightCode(info));
		}
		else
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetHeightCode(info.Height.ToString());
		}
		text += "00";
		if (info.Family == ProductInfo.ProductFamily.Wardrobe || info.Family == ProductInfo.ProductFamily.KidsWardrobe)
		{
			if (info.DoorStyle == ProductInfo.DoorType.Swinging)
			{
				// A swinging shutter covers the whole width on a single door and half of it on two
				// doors, so a 1200 two-door wardrobe looks up "600"; a sliding shutter always uses
				// the full width.
				text += Singleton<SKUCodeGenerator>.Instance.GetSwingingWidthCode((info.Width * ((!info.TwoDoor) ? 1f : 0.5f)).ToString());
			}
			else
			{
				text += Singleton<SKUCodeGenerator>.Instance.GetSlidingWidthCode(info.Width.ToString());
			}
		}
		else if (info.Family == ProductInfo.ProductFamily.CornerWardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetCarcassWidthCode(info.Width.ToString());
		}
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		if (!hasMirror)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Finish);
		}
		else
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetCode("Bonneville~Silver");
		}
		UnityEngine.Debug.Log("Shutters SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Builds the hinge code; its middle segment depends on the global hinge selection, so every
	/// caller in one pass gets the same hinge code.
	/// </summary>
	private string GetHingesSKU()
	{
		string text = string.Empty;
		text += "HWHN";
		if (Singleton<ConfigManager>.Instance.IsHingesSelected)
		{
			text += "SH";
		}
		else
		{
			text += "NH";
		}
		text += "0000000000";
		UnityEngine.Debug.Log("Hinges SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Builds the channel code from the global channel selection and the depth: below 600 gives
	/// "L1", so 500 gives "L1" and 600 gives "L2".
	/// </summary>
	private string GetChannelsSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += "HWDC";
		if (Singleton<ConfigManager>.Instance.IsChannelsSelected)
		{
			text += "SC";
		}
		else
		{
			text += "NC";
		}
		text += ((!(info.Depth < 600f)) ? "L2" : "L1");
		text += "00000000";
		UnityEngine.Debug.Log("Channels SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Drawer and door handle codes differ only in the "L1" or "L2" segment that follows the global
	/// handle-type code.
	/// </summary>
	private string GetDrawerHandlesSKU()
	{
		string text = string.Empty;
		text += "HWHD";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalHandleType.ToString());
		text += "L1";
		text += "00000000";
		UnityEngine.Debug.Log("Drawer handles SKU code : " + text);
		return text;
	}

	private string GetDoorHandlesSKU()
	{
		string text = string.Empty;
		text += "HWHD";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalHandleType.ToString());
		text += "L2";
		text += "00000000";
		UnityEngine.Debug.Log("Door handles SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Locks, tower bolts, knobs and trolleys each use one fixed code with no variable segment.
	/// </summary>
	private string GetLocksSKU()
	{
		string text = "HWLK000000000000";
		UnityEngine.Debug.Log("Locks SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Builds the hanger rod code with a length segment per family. Wardrobes use the shelf width,
	/// corner wardrobes use width plus depth (900 and 600 give "1500"), and kids wardrobes use
	/// their own lookup. Other families get no length segment.
	/// </summary>
	private string GetHangerRodsSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += "HWHR00";
		if (info.Family == ProductInfo.ProductFamily.Wardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetLengthCode(GetShelfWidth(info).ToString());
		}
		else if (info.Family == ProductInfo.ProductFamily.CornerWardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetLengthCode((info.Width + info.Depth).ToString());
		}
		else if (info.Family == ProductInfo.ProductFamily.KidsWardrobe)
		{
			text += GetKidsWardrobeHangerRodWidths(info);
		}
		text += "00000000";
		UnityEngine.Debug.Log("Hanger rods SKU code : " + text);
		return text;
	}

	private string GetTowerboltSKU()
	{
		string text = "HWTB000000000000";
		UnityEngine.Debug.Log("Tower bolt SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Builds the skirting code with fixed "H1" and "00" segments, a carcass width segment only for
	/// wardrobe, kids wardrobe and corner wardrobe, then "MF" and the exposed side finish.
	/// </summary>
	private string GetSkirtingSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.DoorStyle.ToString());
		text += "SK";
		text += "H1";
		text += "00";
		if (info.Family == ProductInfo.ProductFamily.Wardrobe || info.Family == ProductInfo.ProductFamily.KidsWardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetCarcassWidthCode(info.Width.ToString());
		}
		else if (info.Family == ProductInfo.ProductFamily.CornerWardrobe)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetCarcassWidthCode(info.Width.ToString());
		}
		text += "MF";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("Skirting SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Returns one of two fixed sliding system codes, chosen by whether the product's
	/// SlidingDoorInfo lists exactly two sibling products; the product must carry a SlidingDoorInfo
	/// component, since a missing one makes the Length read throw.
	/// </summary>
	public string GetSlidingsystemSKU(ProductBehaviour product)
	{
		string text = string.Empty;
		SlidingDoorInfo component = product.GetComponent<SlidingDoorInfo>();
		if (component.SiblingProducts.Length == 2)
		{
			text += "HWSL003D00000000";
		}
		else
		{
			text += "HWSL002D00000000";
		}
		UnityEngine.Debug.Log("Sliding system SKU : " + text);
		return text;
	}

	/// <summary>
	/// Returns a filler piece code in which only the family, door style and exposed side finish
	/// vary; it does not touch m_SKUList.
	/// </summary>
	public string GetFillerSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.DoorStyle.ToString());
		text += "FL";
		text += "H1";
		text += "00";
		text += "W1";
		text += "MF";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("Filler piece SKU : " + text);
		return text;
	}

	/// <summary>
	/// Assembles a carcass-type loft. Quantities are fixed here rather than read from
	/// BundlePartsManager, with shutters, handles and hinges doubling once the width passes 750.
	/// </summary>
	private void GenerateLoftSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		m_SKUList.Add(GetLoftCarcassSKU(info), 1);
		int numOfAdjacentLofts = Singleton<ProductManager>.Instance.GetNumOfAdjacentLofts(product);
		// A loft has two sides, and each adjacent loft turns one into a common side: one neighbour
		// gives 1 exposed and 1 common.
		m_SKUList.Add(GetLoftExposedSideSKU(product), 2 - numOfAdjacentLofts);
		if (numOfAdjacentLofts > 0)
		{
			m_SKUList.Add(GetLoftCommonSideSKU(product), numOfAdjacentLofts);
		}
		// The width test is strict, so a 750 loft gets 1 shutter, 1 handle and 2 hinges, while a
		// 900 loft gets 2, 2 and 4.
		m_SKUList.Add(GetLoftShuttersSKU(product), (info.Width > 750f) ? 2 : 1);
		// No drawer handles are listed when the finish name begins with "Bronze" or "Silver".
		if (!info.FinishOnly.StartsWith("Bronze") && !info.FinishOnly.StartsWith("Silver"))
		{
			m_SKUList.Add(GetDrawerHandlesSKU(), (info.Width > 750f) ? 2 : 1);
		}
		m_SKUList.Add(GetHingesSKU(), (info.Width > 750f) ? 4 : 2);
	}

	/// <summary>
	/// Scales the configured minimum loft height by the loft's vertical scale and buckets it with
	/// strict thresholds. For example, a product of 600 and 1.5 gives 900, which exceeds 840 and
	/// returns "H4"; exactly 840 would return "H3". Anything at or below 540 returns "H1".
	/// </summary>
	private string GetLoftHeight(float scalingValueY)
	{
		float loftHeight = Singleton<ConfigManager>.Instance.MinLoftHeight * scalingValueY;
		if (loftHeight > 990f)
		{
			return "H5";
		}
		if (loftHeight > 840f)
		{
			return "H4";
		}
		if (loftHeight > 690f)
		{
			return "H3";
		}
		if (loftHeight > 540f)
		{
			return "H2";
		}
		return "H1";
	}

	/// <summary>
	/// Builds the loft carcass code, with "00" in both the height and depth slots so only width,
	/// material and finish vary.
	/// </summary>
	private string GetLoftCarcassSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += "WR";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(info.Family.ToString());
		text += "CC";
		text += "00";
		text += "00";
		text += Singleton<SKUCodeGenerator>.Instance.GetCarcassWidthCode(info.Width.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("Loft carcass SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Loft side and shutter codes take their height from the transform's localScale.y through
	/// GetLoftHeight, not from info.Height, so scaling the loft in the scene changes the code.
	/// </summary>
	private string GetLoftExposedSideSKU(ProductBehaviour product)
	{
		string text = string.Empty;
		text += "WR";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(product.Info.Family.ToString());
		text += "ES";
		text += GetLoftHeight(product.transform.localScale.y);
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(product.Info.Depth.ToString());
		text += "00";
		string valueToSearch = (Singleton<ConfigManager>.Instance.GlobalMaterial == ConfigManager.ProductMaterial.PLPB) ? "MDF" : "Plywood";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(valueToSearch);
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(product.Info));
		UnityEngine.Debug.Log("Loft exposed side SKU code : " + text);
		return text;
	}

	private string GetLoftCommonSideSKU(ProductBehaviour product)
	{
		string text = string.Empty;
		text += "WR";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(product.Info.Family.ToString());
		text += "CS";
		text += GetLoftHeight(product.transform.localScale.y);
		text += "00";
		text += "00";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Loft common side SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Loft shutters use the swinging width table with the width halved for two-door lofts, and use
	/// the loft-specific shutter finish.
	/// </summary>
	private string GetLoftShuttersSKU(ProductBehaviour product)
	{
		string text = string.Empty;
		text += "WR";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(product.Info.Family.ToString());
		text += "DO";
		text += GetLoftHeight(product.transform.localScale.y);
		text += "00";
		text += Singleton<SKUCodeGenerator>.Instance.GetSwingingWidthCode((product.Info.Width * ((!product.Info.TwoDoor) ? 1f : 0.5f)).ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetLoftShutterFinish(product.Info));
		UnityEngine.Debug.Log("Loft shutters SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Produces a single box loft code with quantity 1. Its depth segment comes from
	/// ConfigManager.CurrentDepth rather than from the loft's own depth.
	/// </summary>
	private void GenerateHangingLoftSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		string text = string.Empty;
		text += "WRBX00";
		text += GetLoftHeight(product.transform.localScale.y);
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(Singleton<ConfigManager>.Instance.CurrentDepth.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetBoxLoftWidthCode(info.Width.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetLoftShutterFinish(info));
		UnityEngine.Debug.Log("Hanging loft SKU code : " + text);
		m_SKUList.Add(text, 1);
	}

	/// <summary>
	/// Assembles a corner wardrobe with mostly fixed quantities: 1 carcass, 2 shutters, 8 hinges
	/// and 2 skirtings, with shelves and rods chosen by option.
	/// </summary>
	private void GenerateCornerWardrobeSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		m_SKUList.Add(GetCarcassSKU(info), 1);
		m_SKUList.Add(GetShelvesSKU(info, "H1"), GetLWardrobeNumShelves(info));
		int numOfCWAdjacentWardrobes = Singleton<ProductManager>.Instance.GetNumOfCWAdjacentWardrobes(product);
		// A corner wardrobe has two sides, and each adjacent wardrobe counted by
		// GetNumOfCWAdjacentWardrobes moves one to the common side line.
		m_SKUList.Add(GetExposedSideSKU(info), 2 - numOfCWAdjacentWardrobes);
		if (numOfCWAdjacentWardrobes > 0)
		{
			m_SKUList.Add(GetCommonSideSKU(info), numOfCWAdjacentWardrobes);
		}
		m_SKUList.Add(GetShuttersSKU(info), 2);
		// Corner wardrobe hinges use a fixed code here instead of GetHingesSKU, so the global
		// hinge selection does not affect them.
		m_SKUList.Add("HWHNWH0000000000", 8);
		if (info.FinishFamily != "Bonneville" && info.FinishFamily != "MacKenzie")
		{
			m_SKUList.Add(GetDoorHandlesSKU(), 1);
		}
		m_SKUList.Add(GetHangerRodsSKU(info), GetLWardrobeNumRods(info));
		m_SKUList.Add(GetSkirtingSKU(info), 2);
	}

	/// <summary>
	/// Returns the corner wardrobe shelf count by option. Option 1 gives 4, option 3 gives 2, and
	/// option 2 gives 2 at heights 1800 and 1950 and 3 otherwise. Any other option gives 5.
	/// </summary>
	private int GetLWardrobeNumShelves(ProductInfo info)
	{
		switch (info.OptionNum)
		{
		case 1:
			return 4;
		case 2:
			if (info.Height == 1800f || info.Height == 1950f)
			{
				return 2;
			}
			return 3;
		case 3:
			return 2;
		default:
			return 5;
		}
	}

	/// <summary>
	/// Option 1 returns 0 rods; the caller still adds the rod code with quantity 0. Every other
	/// option returns 2.
	/// </summary>
	private int GetLWardrobeNumRods(ProductInfo info)
	{
		switch (info.OptionNum)
		{
		case 1:
			return 0;
		case 2:
		case 3:
			return 2;
		default:
			return 2;
		}
	}

	/// <summary>
	/// Produces one box loft code spanning both arms of the corner, so its width segment is looked
	/// up from twice the width: 900 gives "1800".
	/// </summary>
	private void GenerateCornerLoftSKUs(ProductBehaviour product)
	{
		ProductInfo info = product.Info;
		string text = string.Empty;
		text += "WRBX00";
		text += GetLoftHeight(product.transform.localScale.y);
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(product.Info.Depth.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetBoxLoftWidthCode((2f * info.Width).ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetLoftShutterFinish(info));
		UnityEngine.Debug.Log("Corner wardrobe loft SKU code : " + text);
		m_SKUList.Add(text, 1);
	}

	/// <summary>
	/// Public so that callers outside the generation pass can get the kids wardrobe drawer code.
	/// Two-door option 2 gets an H5 drawer.
	/// </summary>
	public string GetKidsWardrobeDrawerSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += "WRSWDR";
		if (info.TwoDoor && info.OptionNum == 2)
		{
			text += "H5";
		}
		else
		{
			// This test returns empty unless the layout is two-door option 4 or single-door
			// options 0 to 2; those cases get the H4 drawer, and every other layout has no
			// internal drawer code.
			if ((!info.TwoDoor || info.OptionNum != 4) && (info.TwoDoor || (info.OptionNum != 0 && info.OptionNum != 1 && info.OptionNum != 2)))
			{
				return string.Empty;
			}
			text += "H4";
		}
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		// Two-door drawers are half the cabinet width, so 1200 gives "600" in the half-width
		// table; single-door drawers use the full width.
		if (info.TwoDoor)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetHalfWidthCode((info.Width * 0.5f).ToString());
		}
		else
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetFullWidthCode(info.Width.ToString());
		}
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Drawers SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Builds the kids wardrobe partition code, whose height and depth come from layout-specific
	/// lookups and whose width slot is "00".
	/// </summary>
	public string GetKidsWardrobeInteriorPartitionSKU(ProductInfo info)
	{
		string text = string.Empty;
		text += "WRSWIP";
		text += Singleton<SKUCodeGenerator>.Instance.GetInternalPartitionHeightCode(GetKidsWardrobeIPHeight(info));
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(GetKidsWardrobeIPDepth(info));
		text += "00";
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Kids wardrobe internal partition SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Option 1 uses a fixed short partition height. Other options map 1800, 1950 and 2100 to the
	/// same full partition heights as the standard wardrobe, and any other height gives an empty
	/// string.
	/// </summary>
	private string GetKidsWardrobeIPHeight(ProductInfo info)
	{
		string result = string.Empty;
		if (info.OptionNum == 1)
		{
			result = "414";
		}
		else
		{
			switch (info.Height.ToString())
			{
			case "1800":
				result = "1719";
				break;
			case "1950":
				result = "1865";
				break;
			case "2100":
				result = "2012";
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Options 2 and 4 keep the cabinet depth, options 0 and 1 map 500 to 460 and 600 to 560, and
	/// anything else, including other options or depths, returns an empty string.
	/// </summary>
	private string GetKidsWardrobeIPDepth(ProductInfo info)
	{
		string result = string.Empty;
		if (info.OptionNum == 2 || info.OptionNum == 4)
		{
			result = info.Depth.ToString();
		}
		else if (info.OptionNum == 0 || info.OptionNum == 1)
		{
			switch (info.Depth.ToString())
			{
			case "500":
				result = "460";
				break;
			case "600":
				result = "560";
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the shutter height string for a kids wardrobe. Single-door options 1 and 2 and
	/// two-door options 0 and 1 use half the height, so 1800 gives "900". Other listed options use
	/// the full height, and unlisted options give an empty string.
	/// </summary>
	private string GetKidsWardrobeHeightCode(ProductInfo info)
	{
		string result = string.Empty;
		if (!info.TwoDoor)
		{
			switch (info.OptionNum)
			{
			case 0:
			case 3:
				result = info.Height.ToString();
				break;
			case 1:
			case 2:
				result = (info.Height * 0.5f).ToString();
				break;
			}
		}
		else
		{
			switch (info.OptionNum)
			{
			case 0:
			case 1:
				result = (info.Height * 0.5f).ToString();
				break;
			case 2:
			case 3:
			case 4:
				result = info.Height.ToString();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Builds the dummy panel code, sized to one half-width swinging door: a 900 wardrobe looks up
	/// "450".
	/// </summary>
	private string GetInternalDrawerDummyPanel(ProductInfo info)
	{
		string text = string.Empty;
		text += "WRSWDPH1";
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetSwingingWidthCode((info.Width * 0.5f).ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Kids wardrobe internal partition dummy panel SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Returns a hanger rod length segment from a fixed table keyed by the width's string form.
	/// Single-door widths 450 and 600 and two-door widths 900 and 1200 are covered, and any other
	/// width gives an empty segment. For two doors, options 0, 2 and 4 take the shorter code; for
	/// example, 1200 gives "L3" for those options and "L6" for the rest.
	/// </summary>
	private string GetKidsWardrobeHangerRodWidths(ProductInfo info)
	{
		string result = string.Empty;
		if (!info.TwoDoor)
		{
			switch (info.Width.ToString())
			{
			case "450":
				result = "L1";
				break;
			case "600":
				result = "L3";
				break;
			}
		}
		else
		{
			switch (info.Width.ToString())
			{
			case "900":
				result = ((info.OptionNum != 0 && info.OptionNum != 2 && info.OptionNum != 4) ? "L4" : "L1");
				break;
			case "1200":
				result = ((info.OptionNum != 0 && info.OptionNum != 2 && info.OptionNum != 4) ? "L6" : "L3");
				break;
			}
		}
		return result;
	}

	private string GetKnobsSKU()
	{
		string text = "HWKN000000000000";
		UnityEngine.Debug.Log("Knobs SKU code : " + text);
		return text;
	}

	private string GetTrolleySKU()
	{
		string text = "HWTR000000000000";
		UnityEngine.Debug.Log("Trolley SKU code : " + text);
		return text;
	}

	/// <summary>
	/// Builds the first-shelf code; single-door wardrobes look up the full width, two-door
	/// wardrobes the width from GetShelvesWidth.
	/// </summary>
	private string GetShelves1SKUs(ProductInfo info)
	{
		string text = string.Empty;
		text += "WRSWSHH1";
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(GetShelves1Depth(info));
		if (!info.TwoDoor)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetSingleDoorShelfWidthCode(info.Width.ToString());
		}
		else
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetTwoDoorShelfWidthCode(GetShelvesWidth(info));
		}
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Kids Wardrobes Shelves 1 SKU : " + text);
		return text;
	}

	/// <summary>
	/// Only called for two-door wardrobes. Options 0, 2 and 4 halve the width (1200 gives "600"),
	/// and other options keep it whole.
	/// </summary>
	private string GetShelvesWidth(ProductInfo info)
	{
		if (info.OptionNum == 0 || info.OptionNum == 2 || info.OptionNum == 4)
		{
			return (info.Width * 0.5f).ToString();
		}
		return info.Width.ToString();
	}

	/// <summary>
	/// Single-door shelves and two-door options 1 and 3 keep the cabinet depth. Two-door options 0,
	/// 2 and 4 map 500 to 450 and 600 to 550, and return empty for any other depth.
	/// </summary>
	private string GetShelves1Depth(ProductInfo info)
	{
		if (!info.TwoDoor)
		{
			return info.Depth.ToString();
		}
		if (info.OptionNum == 0 || info.OptionNum == 2 || info.OptionNum == 4)
		{
			switch (info.Depth.ToString())
			{
			case "500":
				return "450";
			case "600":
				return "550";
			}
			return string.Empty;
		}
		return info.Depth.ToString();
	}

	/// <summary>
	/// Builds the second-shelf code with the same width rule as the first shelf and a depth from
	/// GetShelves2Depth.
	/// </summary>
	private string GetShelves2SKUs(ProductInfo info)
	{
		string text = string.Empty;
		text += "WRSWSHH2";
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(GetShelves2Depth(info));
		if (!info.TwoDoor)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetSingleDoorShelfWidthCode(info.Width.ToString());
		}
		else
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetTwoDoorShelfWidthCode(GetShelvesWidth(info));
		}
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Kids Wardrobes Shelves 2 SKU : " + text);
		return text;
	}

	/// <summary>
	/// Single-door wardrobes and two-door options 2 to 4 map 500 to 385 and 600 to 485. Two-door
	/// options 0 and 1 map them to 460 and 560. Any other depth falls through every switch and
	/// returns an empty string.
	/// </summary>
	private string GetShelves2Depth(ProductInfo info)
	{
		if (!info.TwoDoor)
		{
			switch (info.Depth.ToString())
			{
			case "500":
				return "385";
			case "600":
				return "485";
			}
		}
		else if (info.OptionNum == 2 || info.OptionNum == 3 || info.OptionNum == 4)
		{
			switch (info.Depth.ToString())
			{
			case "500":
				return "385";
			case "600":
				return "485";
			}
		}
		else
		{
			switch (info.Depth.ToString())
			{
			case "500":
				return "460";
			case "600":
				return "560";
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Uses the same "H1" prefix as the first shelves, so its key differs from the first-shelf key
	/// only when the depth segment differs; the two are added to the same dictionary, where equal
	/// keys would make Add throw.
	/// </summary>
	private string GetShelves3SKUs(ProductInfo info)
	{
		string text = string.Empty;
		text += "WRSWSHH1";
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(GetShelves3Depth(info));
		if (!info.TwoDoor)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetSingleDoorShelfWidthCode(info.Width.ToString());
		}
		else
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetTwoDoorShelfWidthCode(GetShelvesWidth(info));
		}
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += "00";
		UnityEngine.Debug.Log("Kids Wardrobes Shelves 3 SKU : " + text);
		return text;
	}

	/// <summary>
	/// Maps depth 500 to 460 and 600 to 560 for every layout, and any other depth to an empty
	/// string.
	/// </summary>
	private string GetShelves3Depth(ProductInfo info)
	{
		string result = string.Empty;
		switch (info.Depth.ToString())
		{
		case "500":
			result = "460";
			break;
		case "600":
			result = "560";
			break;
		}
		return result;
	}

	/// <summary>
	/// Builds an external drawer code for the given height segment. Single-door wardrobes use the
	/// single-door width table with the full width, and two-door wardrobes use the two-door table
	/// with half the width. The code ends with the exposed side finish.
	/// </summary>
	private string GetExternalDrawerSKU(ProductInfo info, string heightStr)
	{
		string text = string.Empty;
		text += "WRSWED";
		text += heightStr;
		text += Singleton<SKUCodeGenerator>.Instance.GetDepthCode(info.Depth.ToString());
		if (!info.TwoDoor)
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetSingleDoorDrawerWidthCode(info.Width.ToString());
		}
		else
		{
			text += Singleton<SKUCodeGenerator>.Instance.GetTwoDoorDrawerWidthCode((info.Width * 0.5f).ToString());
		}
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<ConfigManager>.Instance.GlobalMaterial.ToString());
		text += Singleton<SKUCodeGenerator>.Instance.GetCode(Singleton<FinishManager>.Instance.GetExposedSideFinish(info));
		UnityEngine.Debug.Log("Kids Wardrobes external drawers SKU : " + text);
		return text;
	}
}
