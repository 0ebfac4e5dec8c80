using UnityEngine;

/// <summary>
/// One decal on a kids wardrobe door: a quad (from DecalsManager's quad prefab) with the decal texture, parented to
/// the door, and where on the door it sits. A DecalInfo made with infoOnly keeps only a texture and an alignment
/// (the right door's decal of a wardrobe, remembered while it has one door).
/// </summary>
public class DecalInfo
{
	public GameObject door;
	public bool isUsed;
	public DecalsManager.DecalAlignment decalAlignment = DecalsManager.DecalAlignment.None;

	protected GameObject m_Quad;
	protected Texture2D m_Texture;

	public DecalInfo() : this(false) {
	}

	/// <summary>
	/// With infoOnly no quad is made, so every method below that touches the quad does nothing and
	/// GetPosition returns zero.
	/// </summary>
	public DecalInfo(bool infoOnly) {
		if (!infoOnly) {
			// DecalsManager must exist with quadPrefab assigned before any non-infoOnly DecalInfo
			// is built.
			m_Quad = Object.Instantiate(Singleton<DecalsManager>.Instance.quadPrefab);
			m_Quad.SetActive(true);
		}
	}

	public Texture2D GetTexture() {
		return m_Texture;
	}

	public void SetTexture(Texture2D tex) {
		m_Texture = tex;
		// Renderer.material gives this quad its own material instance, so the texture change stays
		// on this quad only.
		if (m_Quad != null)
			m_Quad.GetComponent<Renderer>().material.mainTexture = tex;
	}

	/// <summary>
	/// Stores only; no quad is touched. Passing null and None clears what is remembered.
	/// </summary>
	public void SaveTextureAlignment(Texture2D tex, DecalsManager.DecalAlignment alignment) {
		m_Texture = tex;
		decalAlignment = alignment;
	}

	public void SetParent(Transform parent) {
		if (m_Quad != null)
			m_Quad.transform.SetParent(parent);
	}

	public void SetScale(Vector3 scale) {
		if (m_Quad != null)
			m_Quad.transform.localScale = scale;
	}

	public void SetPosition(Vector3 pos, bool local) {
		if (m_Quad == null)
			return;
		if (local)
			m_Quad.transform.localPosition = pos;
		else
			m_Quad.transform.position = pos;
	}

	public Vector3 GetPosition(bool local) {
		if (m_Quad == null)
			return Vector3.zero;
		return local ? m_Quad.transform.localPosition : m_Quad.transform.position;
	}

	public void ChangeState(bool show) {
		if (m_Quad != null)
			m_Quad.SetActive(show);
	}

	public void DestroyDecal() {
		if (m_Quad != null)
			Object.Destroy(m_Quad);
		// Object.Destroy takes effect at frame end, so m_Quad is nulled here to make
		// RemoveEmptyQuads report true at once.
		m_Quad = null;
		m_Texture = null;
		isUsed = false;
	}

	// true when the quad is gone (destroyed here, or with the door it sat on)
	public bool RemoveEmptyQuads() {
		// Unity's == null is also true for a destroyed object, so a quad destroyed along with its
		// door counts as empty.
		return m_Quad == null;
	}
}
