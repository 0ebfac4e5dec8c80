/*
 * Small helpers: a delayed call run as a coroutine on this singleton, recursive layer setting,
 * fitting a box collider to the renderers below it, destroying components of one type, and
 * capitalizing words.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Small helpers shared by the managers and products.
/// </summary>
public class NorvanorUtil : Singleton<NorvanorUtil>
{
	/// <summary>
	/// The delay runs on this object, so the call is dropped if it is deactivated or destroyed
	/// first.
	/// </summary>
	public void WaitAndExecute(float seconds, VoidDelegate del) {
		StartCoroutine(WaitAndExecute_Coroutine(seconds, del));
	}

	private IEnumerator WaitAndExecute_Coroutine(float seconds, VoidDelegate del) {
		yield return new WaitForSeconds(seconds);
		del();
	}

	public static void SetLayerRecursively(GameObject obj, int layer) {
		obj.layer = layer;
		foreach (Transform child in obj.transform)
			SetLayerRecursively(child.gameObject, layer);
	}

	// Grows the collider to hold the bounds of every renderer under its object.
	public static void StretchBoxCollider(BoxCollider collider) {
		Transform tr = collider.transform;
		bool found = false;
		Bounds local = new Bounds(Vector3.zero, Vector3.zero);
		foreach (Renderer rend in collider.GetComponentsInChildren<Renderer>()) {
			Bounds b = rend.bounds;
			for (int i = 0; i < 8; i++) {
				// Bits of i pick each corner's signs; i = 5 (binary 101) gives (+x, -y, +z), which
				// is then taken into the collider's local space.
				Vector3 corner = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = tr.InverseTransformPoint(corner);
				// The first corner seeds the bounds so the local origin is not included; with no
				// renderers, centre and size become zero.
				if (!found) { local = new Bounds(p, Vector3.zero); found = true; }
				else local.Encapsulate(p);
			}
		}
		collider.center = local.center;
		collider.size = local.size;
	}

	public static void DestroyComp<T>(Transform parent) where T : Component {
		// This includes inactive children and the parent itself.
		foreach (T comp in parent.GetComponentsInChildren<T>(true))
			Destroy(comp);
	}

	// "HEB SLIM" -> "Heb Slim"
	public static string ToCamel(string str) {
		string[] words = str.Split(' ');
		for (int i = 0; i < words.Length; i++) {
			// Empty words from doubled spaces are kept, so the spacing survives the Join.
			if (words[i].Length > 0)
				words[i] = words[i].Substring(0, 1).ToUpper() + words[i].Substring(1).ToLower();
		}
		return string.Join(" ", words);
	}
}
