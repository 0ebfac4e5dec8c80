/*
 * Builds an HTML report of the current configuration's SKUs and opens it in the native mail
 * composer. The report starts with the configuration text and the price summary, then lists each
 * product's SKUs, then one filler SKU and any sliding-system SKUs. A single totalPrice is passed
 * by ref through the helpers, so every "Total Price" figure is a running sum in the order rows are
 * appended. The same body is also written to the log.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using VoxelBusters.NativePlugins;

public class SkuLogging : MonoBehaviour
{
	public void ShowSKUs()
	{
		// This running sum is shared by every helper below, so its value in any row depends on all
		// the rows appended before it.
		float totalPrice = 0f;

		string priceList = Singleton<UsPriceCalculator>.Instance.PriceSumStr;
		string config = Singleton<ConfigManager>.Instance.GetFullConfig();

		string emailBody = string.Format ("<b>For Config </b><br><br><i>\"{0}\"</i><br><br><br><br> <b>the SKU List is:</b><br>{1}", config, priceList);
		// adding individual SKUs For debugging
		emailBody += "<br><br>Individual SKU list : <br><br>";
		ProductBehaviour[] productList = Singleton<ConfigManager>.Instance.GetProductList();
		foreach (var product in productList)
		{
			// Each product adds a bold header line followed by one row per SKU.
			emailBody += string.Format("{0}<br><br>", GetSKUListOfProduct(product, ref totalPrice));
		}

		// Filler and sliding-system rows are appended after all product rows, so their running
		// totals already include every product SKU.
		emailBody += CheckAndAddFillerSKU (ref totalPrice);
		emailBody += CheckAndAddSlidingSystem (ref totalPrice);

		Debug.Log ("SKU dump email: " + emailBody);

		MailShareComposer mailShareComposer = new MailShareComposer ();
		mailShareComposer.m_NoAttachments = true;
		mailShareComposer.IsHTMLBody = true;
		mailShareComposer.ToRecipients = new string[]{"sku.reports@wardrobe-planner.example"};
		mailShareComposer.Subject = "Homestead Wardrobes SKU dump";
		mailShareComposer.Body = emailBody;
		Debug.Log ("Show View Start");
		NPBinding.Sharing.ShowView(mailShareComposer, null);
		Debug.Log ("Show View Ended");
	}

	/// <summary>
	/// Header shows family, interior index and dimensions converted to feet. Each SKU entry is a
	/// key and quantity pair, and quantity × unit price is added to the shared total. Example: a
	/// running total of 100 and an SKU of quantity 2 at price 30 gives a row showing Price 30,
	/// Quantity 2 and Total Price 160.
	/// </summary>
	private string GetSKUListOfProduct(ProductBehaviour product, ref float totalPrice)
	{
		string returnStr = string.Empty;

		returnStr += string.Format ("<b>{0} with interiorIndex : {1}, width : {2} ft, height : {3} ft, depth : {4} ft <b>", 
			product.Info.Family.ToString (),
			product.Info.InteriorIndex,
			Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet (product.Info.Width),
			Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet (product.Info.Height),
			Singleton<ConfigManager>.Instance.GetEquivalentValueInFeet (product.Info.Depth));
		returnStr += "<br>";

		// GetComponent returns null when the product has no SKUInfo component, so this line throws
		// for such a product.
		var skuList = product.GetComponent<SKUInfo>().SKUList;
		foreach (var item in skuList)
		{
			var individualPrice = Singleton<OrderPlacingManager> .Instance.GetPrice(item.Key);
			totalPrice += (item.Value * individualPrice);
			returnStr +=  string.Format ("SKU : {0}, Price : {1}, Quantity : {2}, Total Price: {3}<br>", item.Key, individualPrice, item.Value, totalPrice);
		}
		return returnStr;
	}

	/// <summary>
	/// Adds exactly one filler row at quantity 1, or nothing if there are no wardrobes and no
	/// corner wardrobes. FindIndex returns -1 when no wardrobe has swinging doors, and the first
	/// wardrobe is then used. Corner wardrobes are checked only when the configuration has no
	/// wardrobes at all.
	/// </summary>
	private string CheckAndAddFillerSKU(ref float totalPrice)
	{
		string str = string.Empty;
		var wardrobeList = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe);
		if (wardrobeList.Length > 0)
		{
			int filterIndex = Array.FindIndex(wardrobeList, x => x.Info.DoorStyle == ProductInfo.DoorType.Swinging);
			ProductBehaviour chosenWardrobe = wardrobeList[filterIndex == - 1?  0 : filterIndex];
			string skuKey = chosenWardrobe.SkuInfo.GetFillerSKU (chosenWardrobe.Info);
			var fillerPrice = Singleton<OrderPlacingManager>.Instance.GetPrice (skuKey);
			totalPrice += fillerPrice;
			str += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, Total Price : {3}<br>", skuKey, fillerPrice, 1, totalPrice);
		}
		else
		{
			var cornerWardrobeList = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);
			if (cornerWardrobeList.Length > 0)
			{
				string skuKey = cornerWardrobeList[0].SkuInfo.GetFillerSKU (cornerWardrobeList[0].Info);
				var fillerPrice = Singleton<OrderPlacingManager>.Instance.GetPrice (skuKey);
				totalPrice += fillerPrice;
				str += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, Total Price : {3}<br>", skuKey, fillerPrice, 1, totalPrice);
			}
		}
		return str;
	}

	/// <summary>
	/// Checks the Left, Front and Right placements in that order. For each placement only the first
	/// wardrobe is examined, and a row is added only if that wardrobe has sliding doors, so this
	/// gives zero to three rows.
	/// </summary>
	private string CheckAndAddSlidingSystem(ref float totalPrice)
	{
		string str = string.Empty;
		if (Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left).Length > 0)
		{
			var chosenWardrobe = Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left) [0];
			if (chosenWardrobe.Info.DoorStyle == ProductInfo.DoorType.Sliding)
			{
				string skuKey = chosenWardrobe.SkuInfo.GetSlidingsystemSKU (chosenWardrobe);
				var slidingSysPrice = Singleton<OrderPlacingManager>.Instance.GetPrice (skuKey);
				totalPrice += slidingSysPrice;
				str += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, Total Price : {3}<br>", skuKey, slidingSysPrice, 1, totalPrice);
			}
		}
		if (Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front).Length > 0)
		{
			var chosenWardrobe = Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front) [0];
			if (chosenWardrobe.Info.DoorStyle == ProductInfo.DoorType.Sliding)
			{
				string skuKey = chosenWardrobe.SkuInfo.GetSlidingsystemSKU (chosenWardrobe);
				var slidingSysPrice = Singleton<OrderPlacingManager>.Instance.GetPrice (skuKey);
				totalPrice += slidingSysPrice;
				str += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, Total Price : {3}<br>", skuKey, slidingSysPrice, 1, totalPrice);
			}
		}
		if (Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right).Length > 0)
		{
			var chosenWardrobe = Singleton<ConfigManager>.Instance.GetProductListOfType (ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right) [0];
			if (chosenWardrobe.Info.DoorStyle == ProductInfo.DoorType.Sliding)
			{
				string skuKey = chosenWardrobe.SkuInfo.GetSlidingsystemSKU (chosenWardrobe);
				var slidingSysPrice = Singleton<OrderPlacingManager>.Instance.GetPrice (skuKey);
				totalPrice += slidingSysPrice;
				str += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, Total Price : {3}<br>", skuKey, slidingSysPrice, 1, totalPrice);
			}
		}

		return str;
	}
}
