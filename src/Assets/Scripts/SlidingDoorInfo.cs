/*
 * Links a wardrobe product with the other wardrobes sharing its placement and lets it follow a
 * dragged transform. ProdBehaviour must be set before UpdateSiblingProducts, and StartSiblingMove
 * records the offset that DoSiblingMove keeps.
 */
using UnityEngine;

public class SlidingDoorInfo : MonoBehaviour {
	protected GameObject[] _siblingProducts;
	protected Vector3 _localOffset;

	public ProductBehaviour ProdBehaviour { get; set; }
	public GameObject[] SiblingProducts { get { return _siblingProducts; } }
	/// <summary>
	/// Returns the first sibling whose sliding door is on the left, or this product's own behaviour
	/// if none is.
	/// </summary>
	public ProductBehaviour LeftSlidingDoor {
		get {
			foreach(GameObject obj in SiblingProducts) {
				if(obj.GetComponent<ProductBehaviour>().Info.SlidingDoorPos == ProductInfo.SlidingDoorPosition.Left)
					return obj.GetComponent<ProductBehaviour>();
			}
			
			return ProdBehaviour;
		}
	}

	public void UpdateSiblingProducts() {
		ProductBehaviour[] prodBehaviours = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProdBehaviour.Info.Placement);
		// Sized one less than the list, so ProdBehaviour is expected to appear in it exactly once.
		_siblingProducts = new GameObject[prodBehaviours.Length - 1];
		int count = 0;
		foreach(ProductBehaviour prodBehaviour in prodBehaviours) {
			if(prodBehaviour != ProdBehaviour) this._siblingProducts[count++] = prodBehaviour.gameObject;
		}
	}

	public void StartSiblingMove(Transform movingObj) {
		_localOffset = transform.position - movingObj.position;
	}
	public void DoSiblingMove(Transform movingObj) {
		transform.position = movingObj.position + _localOffset;
	}
}
