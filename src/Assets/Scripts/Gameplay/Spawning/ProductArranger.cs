/*
 * Lays out product modules in rows along the left, front and right walls of a room. Each row is
 * built from ConfigManager queries by position and placement, sorted by the modules' current local
 * coordinate, and packed edge to edge with a running cursor that turns millimetre widths into
 * scene units through MmToMtFactor. The selected product is not moved, but its width is still
 * counted, so its neighbours flow around it. Camera facing and the front wall anchor are read from
 * RoomResize and decide the direction and starting point of the rows. After the bottom rows are
 * packed, the first corner wardrobe found is snapped to the matching room corner.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class ProductArranger : Singleton<ProductArranger> {
	/// <summary>
	/// With a non-null product, this sets the product's local offset along a view direction. A
	/// sliding-door product then returns early with no re-layout. A null or non-sliding product
	/// falls through to a full Arrange(null).
	/// </summary>
	public void ConfigChanged(ProductBehaviour product) {
		if(product != null) {
			// The direction defaults to right. A front camera with a right-anchored front wall
			// gives left, and a back or right camera gives back.
			Vector3 viewDirection = Vector3.right;
			if(RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Front && RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Right)
				viewDirection = Vector3.left;
			else if(RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Back || RoomResize.Instance.CameraFacing == RoomResize.CamFacing.Right)
				viewDirection = Vector3.back;
			product.transform.localPosition = viewDirection * 10.0f;

			// sliding doors needs extra position update
			if(product.Info.DoorStyle == ProductInfo.DoorType.Sliding) {
				if(product.Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Right) {
					// When the view direction is left, the offset points right instead. For
					// example, with a factor of 0.001 a 600 mm Right panel ends at 10 units along
					// the view direction plus 0.6 to the side.
					product.transform.localPosition += (viewDirection == Vector3.left ? Vector3.right : viewDirection) * product.Info.Width * ConfigManager.Instance.MmToMtFactor;
				}
				if(product.Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Third) {
					// A Third panel is shifted by two widths, so three panels of equal width sit
					// side by side.
					product.transform.localPosition += (viewDirection == Vector3.left ? Vector3.right : viewDirection) * 2 * product.Info.Width * ConfigManager.Instance.MmToMtFactor;
				}
				return;
			}
		}

		Arrange(null);
	}
	
	/// <summary>
	/// With a selected product, a re-layout runs only if its position is Top or Bottom. Either way,
	/// only ArrangeBottomModules is called. A null selection lays out every row and keeps no
	/// product fixed.
	/// </summary>
	public void Arrange(ProductBehaviour selectedProduct = null) {
		if(selectedProduct != null) {
			if(selectedProduct.Info.Position == ProductInfo.ProductPosition.Top)
				ArrangeBottomModules(selectedProduct);
			else if(selectedProduct.Info.Position == ProductInfo.ProductPosition.Bottom)
				ArrangeBottomModules(selectedProduct);
		}
		else {
			ArrangeBottomModules(null);
		}
	}

	/// <summary>
	/// Runs the left, front and right top rows in that order.
	/// </summary>
	void ArrangeTopModules(ProductBehaviour selectedProduct) {
		ArrangeLeftTopModules(selectedProduct);
		ArrangeFrontTopModules(selectedProduct);
		ArrangeRightTopModules(selectedProduct);
	}

	void ArrangeLeftTopModules(ProductBehaviour selectedProduct) {
		ProductBehaviour[] products = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Left);

		// The sort is descending by z, so the module nearest positive z is placed first and the
		// row keeps its current visual order as curPos grows more negative.
		Array.Sort(products, delegate(ProductBehaviour x, ProductBehaviour y) {
			return y.transform.localPosition.z.CompareTo(x.transform.localPosition.z);
		});

		float curPos = 0;
		foreach(ProductBehaviour product in products) {
			// Worked example with a factor of 0.001 and widths of 500 and 800 mm: the centres land
			// at z = -0.25 and z = -0.5 - 0.4 = -0.9.
			if(product != selectedProduct)
				product.Move(Vector3.forward * (curPos - product.Info.Width * 0.5f * ConfigManager.Instance.MmToMtFactor));
			curPos -= product.Info.Width * ConfigManager.Instance.MmToMtFactor;
		}
	}
	
	void ArrangeFrontTopModules(ProductBehaviour selectedProduct) {
		ProductBehaviour[] products = ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Front);

		Array.Sort(products, delegate(ProductBehaviour x, ProductBehaviour y) {
			return x.transform.localPosition.x.CompareTo(y.transform.localPosition.x);
		});

		float curPos;
		Vector3 direction = Vector3.right;
		// With a left or right anchor, the row starts at 0. Otherwise it is centred: it starts at
		// minus half the bottom front total, or at minus half the top front total when the bottom
		// total is 0.01 or less.
		if(RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left)
			curPos = 0;
		else if(RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Right) {
			// reverse modules order
			Array.Sort(products, delegate(ProductBehaviour x, ProductBehaviour y) {
				return y.transform.localPosition.x.CompareTo(x.transform.localPosition.x);
			});
			// With a right anchor, the order is reversed and the row grows toward negative x.
			direction = Vector3.left;
			curPos = 0;
		}
		else if(ConfigManager.Instance.TotalWidthFrontBottom > 0.01f)
			curPos = -ConfigManager.Instance.TotalWidthFrontBottom * 0.5f * ConfigManager.Instance.MmToMtFactor;
		else
			curPos = -ConfigManager.Instance.TotalWidthFrontTop * 0.5f * ConfigManager.Instance.MmToMtFactor;

		foreach(ProductBehaviour product in products) {
			if(product != selectedProduct)
				product.Move(direction * (curPos + product.Info.Width * 0.5f * ConfigManager.Instance.MmToMtFactor));
			curPos += product.Info.Width * ConfigManager.Instance.MmToMtFactor;
		}
	}

	void ArrangeRightTopModules(ProductBehaviour selectedProduct) {
		List<ProductBehaviour> products = new List<ProductBehaviour>();
		// The right top row also counts the right bottom modules and the right hanging lofts, so
		// top modules are placed after the full length of the wall's bottom row.
		products.AddRange(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Right));
		products.AddRange(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Right, ProductInfo.ProductFamily.HangingLoft));
		ProductBehaviour[] allProducts = products.ToArray();

		Array.Sort(allProducts, delegate(ProductBehaviour x, ProductBehaviour y) {
			return y.transform.localPosition.z.CompareTo(x.transform.localPosition.z);
		});

		float curPos = 0;
		foreach(ProductBehaviour product in allProducts) {
			if(product != selectedProduct)
				product.Move(Vector3.forward * (curPos - product.Info.Width * 0.5f * ConfigManager.Instance.MmToMtFactor));
			curPos -= product.Info.Width * ConfigManager.Instance.MmToMtFactor;
		}
	}

	/// <summary>
	/// The rows must be packed before the corner wardrobe is placed, because ArrangeGeneric skips
	/// corner wardrobes and does not reserve space for them.
	/// </summary>
	void ArrangeBottomModules(ProductBehaviour selectedProduct) {

		ArrangeLeftBottomModules(selectedProduct);
		ArrangeFrontBottomModules(selectedProduct);
		ArrangeRightBottomModules(selectedProduct);

		// Corner Wardrobe
		ProductBehaviour[] cornerWardrobes = ConfigManager.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);
		// If there are no corner wardrobes, this returns. Only the first one returned is
		// positioned.
		if(null == cornerWardrobes || cornerWardrobes.Length < 1)
			return;
		if(RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left) {
			cornerWardrobes[0].transform.position = RoomResize.Instance.LeftCorner;
			cornerWardrobes[0].CWPosition = ProductBehaviour.CornerWardrobePosition.LeftCorner;
		}
		else if(RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Right) {
			cornerWardrobes[0].transform.position = RoomResize.Instance.RightCorner;
			// Only the right corner sets a rotation, turning the wardrobe -90 degrees about Y. The
			// left-corner case leaves the rotation as it is.
			cornerWardrobes[0].transform.localEulerAngles = new Vector3(0, -90, 0);
			cornerWardrobes[0].CWPosition = ProductBehaviour.CornerWardrobePosition.RightCorner;
		}
	}
	
	void ArrangeLeftBottomModules(ProductBehaviour selectedProduct) {

		List<ProductBehaviour> products = new List<ProductBehaviour>();
		products.AddRange(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Left));
		// Hanging lofts on the top row are packed together with the bottom modules on the same
		// wall, so they share one cursor.
		products.AddRange(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Left, ProductInfo.ProductFamily.HangingLoft));
		ProductBehaviour[] allProducts = products.ToArray();
		
		Array.Sort(allProducts, delegate(ProductBehaviour x, ProductBehaviour y) {
			return y.transform.localPosition.z.CompareTo(x.transform.localPosition.z);
		});
		
		float curPos = 0;
		
		// The left wall starts at 0 and grows toward negative z, in descending z order.
		ArrangeGeneric(allProducts, Vector3.back, selectedProduct, curPos);
	}
	
	void ArrangeFrontBottomModules(ProductBehaviour selectedProduct) {

		List<ProductBehaviour> modules = new List<ProductBehaviour>();
		modules.AddRange(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Front));
		modules.AddRange(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Front, ProductInfo.ProductFamily.HangingLoft));
		ProductBehaviour[] frontProducts = modules.ToArray();
		
		float curPos = 0;
		Vector3 direction = Vector3.right;
		// Each anchor case sorts the row by x, either ascending or reversed, and then picks the
		// direction and starting cursor.
		if(RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Left) {
			Array.Sort(frontProducts, delegate(ProductBehaviour a, ProductBehaviour b) {
				return a.transform.localPosition.x.CompareTo(b.transform.localPosition.x);
			});
			direction = Vector3.right;
			curPos = 0;
		}
		else if(RoomResize.Instance.FrontWallAnchor == RoomResize.WallAnchor.Right) {
			// reverse modules order
			Array.Sort(frontProducts, delegate(ProductBehaviour a, ProductBehaviour b) {
				return b.transform.localPosition.x.CompareTo(a.transform.localPosition.x);
			});
			direction = Vector3.left;
			curPos = 0;
		}
		else {
			Array.Sort(frontProducts, delegate(ProductBehaviour a, ProductBehaviour b) {
				return a.transform.localPosition.x.CompareTo(b.transform.localPosition.x);
			});
			// The centred row starts at minus half the total front width. For example, 2000 mm
			// with a factor of 0.001 gives -1.0, so a first 600 mm module is centred at -0.7.
			curPos = -ConfigManager.Instance.TotalWidthFront * 0.5f * ConfigManager.Instance.MmToMtFactor;
			direction = Vector3.right;
		}
		
		ArrangeGeneric(frontProducts, direction, selectedProduct, curPos);
	}

	/// <summary>
	/// Walks the row with a cursor. Each moved module is centred at curPos plus half its width
	/// along the direction, and the cursor then advances. Corner wardrobes and their lofts are
	/// skipped and take no space.
	/// </summary>
	void ArrangeGeneric(ProductBehaviour[] products, Vector3 direction, ProductBehaviour selectedProduct, float curPos) {
		for(int i = 0; i < products.Length; i++) {
			ProductBehaviour product = products[i]; 
			if(product.Info.Family == ProductInfo.ProductFamily.CornerWardrobe || product.Info.Family == ProductInfo.ProductFamily.CornerWardrobeLoft)
				continue;
			// The selected product keeps its place but reserves its width.
			if(product != null && product == selectedProduct) {
				curPos += product.Info.Width * ConfigManager.Instance.MmToMtFactor;
			}
			else if(product.Info.DoorStyle == ProductInfo.DoorType.Sliding) {
				// This is true unless the front wall is right-anchored and the row is not a side
				// wall. Side rows always use the Left-panel rule.
				bool isFront = (RoomResize.Instance.FrontWallAnchor != RoomResize.WallAnchor.Right || direction == Vector3.back);
				if(isFront) {
					// Only the Left panel of a sliding group moves. It reserves its width times
					// the sibling count plus one, so a three-panel group advances three widths.
					// The other panels neither move nor advance the cursor here.
					if(product.Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Left) {
						product.Move(direction * (curPos + product.Info.Width * 0.5f * ConfigManager.Instance.MmToMtFactor), selectedProduct);
						SlidingDoorInfo inf = product.GetComponent<SlidingDoorInfo>();
						curPos += product.Info.Width * ConfigManager.Instance.MmToMtFactor * (inf.SiblingProducts.Length + 1);
					}
				}
				else {
					SlidingDoorInfo inf = product.GetComponent<SlidingDoorInfo>();
					// On a reversed front row, the group is led by its Right panel when there is
					// one sibling, or by its Third panel when there are two. It reserves two or
					// three widths.
					if(inf.SiblingProducts.Length == 1 && product.Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Right) {
						product.Move(direction * (curPos + product.Info.Width * 0.5f * ConfigManager.Instance.MmToMtFactor), selectedProduct);
						curPos += product.Info.Width * ConfigManager.Instance.MmToMtFactor * (2);
					} else if (inf.SiblingProducts.Length == 2 && product.Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Third) {
						product.Move(direction * (curPos + product.Info.Width * 0.5f * ConfigManager.Instance.MmToMtFactor), selectedProduct);
						curPos += product.Info.Width * ConfigManager.Instance.MmToMtFactor * (3);
					}
				}
			}
			else {
				product.Move(direction * (curPos + product.Info.Width * 0.5f * ConfigManager.Instance.MmToMtFactor), selectedProduct);
				curPos += product.Info.Width * ConfigManager.Instance.MmToMtFactor;
			}
		}
	}

	void ArrangeRightBottomModules(ProductBehaviour selectedProduct) {
		List<ProductBehaviour> products = new List<ProductBehaviour>();
		products.AddRange(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom, ProductInfo.ProductPlacement.Right));
		products.AddRange(ConfigManager.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Top, ProductInfo.ProductPlacement.Right, ProductInfo.ProductFamily.HangingLoft));
		ProductBehaviour[] allProducts = products.ToArray();
		
		Array.Sort(allProducts, delegate(ProductBehaviour x, ProductBehaviour y) {
			return y.transform.localPosition.z.CompareTo(x.transform.localPosition.z);
		});
		
		float curPos = 0;

		// Like the left wall, the right wall starts at 0 and grows toward negative z.
		ArrangeGeneric(allProducts, Vector3.back, selectedProduct, curPos);
	}
}
