/*
 * Computes the order total inside a callback deferred through WaitAndExecute with argument 2. The
 * callback sums each combined SKU's quantity times its unit price, then adds one filler part and a
 * sliding-system part for each placement holding a sliding-door wardrobe. Each added line is
 * logged and appended to a summary string separated by "\n<br>". At the end, TotalPrice is set and
 * the GUI is asked to update the price.
 */
using System.Collections.Generic;
using UnityEngine;

public class UsPriceCalculator : Singleton<UsPriceCalculator> {

	/// <summary>
	/// Within this class, it is written only at the end of the deferred callback.
	/// </summary>
	public float TotalPrice{
		get;
		protected set;
	}

    /// <summary>
    /// Holds the line-by-line breakdown of the latest completed calculation.
    /// </summary>
    private string m_PriceSumStr;
    public string PriceSumStr{
        get {
            return m_PriceSumStr;
        }
    }

	/// <summary>
	/// The ContextMenu attribute lets this be run from the component's inspector menu in the Unity
	/// editor.
	/// </summary>
	[ContextMenu("Go")]
	public void CalculatePrice ()
	{
		// TotalPrice and PriceSumStr change only when this callback runs, so reading them right
		// after CalculatePrice returns gives the previous results.
		NorvanorUtil.I.WaitAndExecute (2, delegate {
		Dictionary<string, int> combinedSKUs = ProductManager.I.GetCombinedSKUs ();
		ProductManager.I.UpdateMissingSKUList ();
		float tPrice = 0;
            // Reset so that the summary lists only this run's lines.
            m_PriceSumStr = string.Empty;
		foreach (KeyValuePair<string, int> entry in combinedSKUs) {
			float unitPrice = OrderPlacingManager.I.GetPrice (entry.Key);
						// For example, quantity 3 at unit price 40 adds 120 to the running total.
						tPrice += entry.Value * unitPrice;
                        Debug.LogWarning(string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}", entry.Key, unitPrice, entry.Value, tPrice));
                        m_PriceSumStr += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}\n<br>", entry.Key, unitPrice, entry.Value, tPrice);
		}


		ProductBehaviour[] wardProducts = ConfigManager.I.GetProductListOfType (ProductInfo.ProductFamily.Wardrobe);
		ProductBehaviour[] kidsWardProducts = ConfigManager.I.GetProductListOfType (ProductInfo.ProductFamily.KidsWardrobe);

		// Kids wardrobes stand in only when there are no regular wardrobes.
		if(wardProducts.Length == 0){
			wardProducts = kidsWardProducts;
		}
		if (wardProducts.Length > 0) {
			// Prefers the first swinging-door wardrobe; if none exists, it uses the first wardrobe
			// in the list.
			int index = System.Array.FindIndex (wardProducts, x => x.Info.DoorStyle == ProductInfo.DoorType.Swinging);
						ProductBehaviour wardBase = wardProducts [(index == -1) ? 0 : index];
			string fillerSKU = wardBase.SkuInfo.GetFillerSKU (wardBase.Info);
			float fillerPrice = OrderPlacingManager.I.GetPrice (fillerSKU);
						tPrice += fillerPrice;
                        Debug.LogWarning(string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}", fillerSKU, fillerPrice, 1, tPrice));
                        m_PriceSumStr += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}\n<br>", fillerSKU, fillerPrice, 1, tPrice);
		}else{
			ProductBehaviour[] cornerWardProducts = ConfigManager.I.GetProductListOfType (ProductInfo.ProductFamily.CornerWardrobe);
			if(cornerWardProducts.Length > 0){
				string fillerSKU = cornerWardProducts[0].SkuInfo.GetFillerSKU (cornerWardProducts[0].Info);
				float fillerPrice = OrderPlacingManager.I.GetPrice (fillerSKU);
				tPrice += fillerPrice;
                            Debug.LogWarning(string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}", fillerSKU, fillerPrice, 1, tPrice));
                            m_PriceSumStr += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}\n<br>", fillerSKU, fillerPrice, 1, tPrice);
			}
		}

        // Left, front and right are checked independently, each using only the first wardrobe at
        // that placement, so up to three sliding-system SKUs can be added.
        if (ConfigManager.I.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left).Length > 0)
        {
			ProductBehaviour leftWardrobe = ConfigManager.I.GetProductListOfType (ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left)[0];
            if (leftWardrobe.Info.DoorStyle == ProductInfo.DoorType.Sliding)
            {
				string slidingSystemSKU = leftWardrobe.SkuInfo.GetSlidingsystemSKU (leftWardrobe);

				float slidingSysPrice = OrderPlacingManager.I.GetPrice (slidingSystemSKU);
				tPrice += slidingSysPrice;
                            Debug.LogWarning(string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}", slidingSystemSKU, slidingSysPrice, 1, tPrice));
                            m_PriceSumStr += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}\n<br>", slidingSystemSKU, slidingSysPrice, 1, tPrice);
            }
        }
        if (ConfigManager.I.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front).Length > 0)
        {
			ProductBehaviour frontWardrobe = ConfigManager.I.GetProductListOfType (ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front)[0];
            if (frontWardrobe.Info.DoorStyle == ProductInfo.DoorType.Sliding)
            {
				string slidingSystemSKU = frontWardrobe.SkuInfo.GetSlidingsystemSKU (frontWardrobe);

				float slidingSysPrice = OrderPlacingManager.I.GetPrice (slidingSystemSKU);
				tPrice += slidingSysPrice;
                            Debug.LogWarning(string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}", slidingSystemSKU, slidingSysPrice, 1, tPrice));
                            m_PriceSumStr += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}\n<br>", slidingSystemSKU, slidingSysPrice, 1, tPrice);
            }
        }
        if (ConfigManager.I.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right).Length > 0)
        {
			ProductBehaviour rightWardrobe = ConfigManager.I.GetProductListOfType (ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right)[0];
            if (rightWardrobe.Info.DoorStyle == ProductInfo.DoorType.Sliding)
            {
				string slidingSystemSKU = rightWardrobe.SkuInfo.GetSlidingsystemSKU (rightWardrobe);

				float slidingSysPrice = OrderPlacingManager.I.GetPrice (slidingSystemSKU);
				tPrice += slidingSysPrice;
                            Debug.LogWarning(string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}", slidingSystemSKU, slidingSysPrice, 1, tPrice));
                            m_PriceSumStr += string.Format("SKU : {0}, Price : {1}, Quantity : {2}, totalPrice: {3}\n<br>", slidingSystemSKU, slidingSysPrice, 1, tPrice);
            }
        }

                // Logs the whole breakdown once after every part has been added.
                Debug.LogWarning("Price calculated from: \n"+m_PriceSumStr);
				TotalPrice = tPrice;
				GUIManager.I.UpdatePrice ();
		});
	}
}
