/*
 * Keeps a catalog of decal textures, marks which ones the chosen finish allows using a JSON
 * mapping, lists those in a UI grid and places at most one decal quad per wardrobe door.
 * PlaceDecal records the selected wardrobe and hands the texture to the drag helper. PlaceTexture
 * then sizes the quad and snaps it to a corner of the left or right door. The selected wardrobe
 * lives in a shared field that must be set before PlaceTexture or the remove logic reads it. On a
 * finish change, placed decals the finish no longer allows are swapped for the next allowed
 * texture at the same corner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;

/// <summary>
/// Decals manager.
/// </summary>
public class DecalsManager : Singleton<DecalsManager>
{
	//grid parent
    [SerializeField]
	protected Transform m_DecalsGridParent;
	//material prefab
	[SerializeField]
	protected GameObject m_DecalsPrefab;
	//material texture list
	public List<DecalDetails> m_DecalDetails;
	
	/// <summary>
	/// JSON array whose entries carry decalname, a finishname array and sku; it is read once by
	/// GetDecalsMapping and matched to catalog entries by texture name.
	/// </summary>
	[SerializeField]
	protected TextAsset decalsMappingJson;
	
	/// <summary>
	/// One catalog entry: the texture comes from the inspector, decalName, finishName and sku come
	/// from the mapping, and isActive is recomputed on every finish change.
	/// </summary>
	[Serializable]
	public class DecalDetails {
		public string decalName;
		public string[] finishName;
		public Texture2D texture;
		public bool isActive;
		public string sku;
		public DecalDetails(){
			
		}
	}
	
    
	public GameObject quadPrefab;
	/// <summary>
	/// Placed decals, looked up per door by instance ID; Clear marks entries unused rather than
	/// removing them so PlaceTexture can reuse them, and CleanDeletedQuads drops entries whose
	/// quads are gone.
	/// </summary>
	List<DecalInfo> decals = new List<DecalInfo>();
	
	//load decal mapping
	private bool jsonDataLoaded = false;
	
	/// <summary>
	/// Wardrobe whose doors PlaceTexture reads; PlaceDecal, RemoveCurrentWardrobeDecal and
	/// FinishChanged set it before it is used.
	/// </summary>
	private KidsWardrobeBehaviour currentSelectedProduct;

    public DecalDrag decalDraggable;

	/// <summary>
	/// Corner a decal snaps to; the two left corners go on the left door and every other value,
	/// None included, on the right door, where None leaves x and y at zero.
	/// </summary>
	public enum DecalAlignment{
		None = -1,
		BottomLeft = 0,
		BottomRight,
		TopLeft,
		TopRight,
	}

    /// <summary>
    /// Finishs the changed.
    /// </summary>
    /// <param name="gridElement">Grid element.</param>
    public void FinishChanged (FinishGridElement gridElement)
    {
		// Finish changes are ignored while kids wardrobe mode is off.
		if(FinishManager.Instance.KidsWardrobeMode)  //sanity check
			FinishChanged(gridElement.FinishInfo.FinishName);
    }
	
	/// <summary>
	/// Finishs the changed.
	/// </summary>
	/// <param name="finishName">Finish name.</param>
	public void FinishChanged(string  finishName)
	{
		//populate decals
		if( !jsonDataLoaded) {
			// The flag is set before loading, so the mapping is read at most once, on the first
			// finish change.
			jsonDataLoaded = true;
			GetDecalsMapping();
		}
		
		for (int i = 0; i < m_DecalDetails.Count; i++) {
			m_DecalDetails [i].isActive = false;
			for (int j = 0; j < m_DecalDetails[i].finishName.Length; j++)
			{
				// Only the incoming name is lowercased, so finish names in the mapping must
				// already be lowercase to match.
				if(m_DecalDetails[i].finishName[j] == finishName.ToLower())
				{
					m_DecalDetails [i].isActive = true;
				
				}
			}
		} 
		
		
		// Drops entries whose quads were deleted before their textures are read below.
		CleanDeletedQuads();
		for (int i = 0; i < decals.Count; i++) {
			string texName = decals[i].GetTexture().name;
			for (int j = 0; j < m_DecalDetails.Count; j++) {
				if(m_DecalDetails[j].texture.name == texName){
					// A decal the new finish disallows is replaced on the same door and corner by
					// the next allowed texture; PlaceTexture needs the owning wardrobe, so it is
					// taken from the door's parents first.
					if(!m_DecalDetails[j].isActive){
						int nextTextureIndex = NextActiveTexture(j);
						currentSelectedProduct = decals[i].door.GetComponentInParent<KidsWardrobeBehaviour>();
						PlaceTexture(m_DecalDetails[nextTextureIndex].texture,decals[i].decalAlignment);
					}
					// Only the first catalog entry with this texture name is considered.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Walks forward from currentIndex, wrapping to 0 after the last entry, and returns the first
	/// active index. Example: with 4 entries and only index 1 active, starting at 2 visits 2, 3, 0,
	/// 1 and returns 1. If none is active, Count steps wrap back and currentIndex is returned.
	/// </summary>
	int NextActiveTexture(int currentIndex){
		int tempIndex = currentIndex;
		for (int i = 0; i < m_DecalDetails.Count; i++) {
			if(m_DecalDetails[tempIndex].isActive){
				break;
			}
			tempIndex ++;
			tempIndex = tempIndex>= m_DecalDetails.Count ? 0 : tempIndex;
		}
		return tempIndex;
	}
    /// <summary>
    /// Adds the decals to panel.
    /// </summary>
    public void AddDecalsToPanel ()
    {
         
        //remove existing decals
        RemoveOldDecals();
        // One grid element per allowed decal, in catalog order, with the texture as its icon.
        foreach (DecalDetails decalDetails in m_DecalDetails)
        {
            if (decalDetails.isActive )   //sanity check
            {
                GameObject g = Instantiate(m_DecalsPrefab);
                g.SetActive(true);
                g.transform.SetParent(m_DecalsGridParent);
                g.transform.localScale = Vector3.one;
                //get handle to decal script
                DecalGridElem decalElem = g.GetComponent<DecalGridElem>();
                //set decal icon and decal on click texture
                decalElem.DecalIcon = decalDetails.texture;

            }
        }
    }

    /// <summary>
    /// Removes the old decals.
    /// </summary>
    private void RemoveOldDecals ()
    {
        // Only active children are found; DestroyImmediate empties the grid before new elements
        // are added in the same call.
        DecalGridElem[] decalElems = m_DecalsGridParent.GetComponentsInChildren<DecalGridElem>(false);
        foreach (DecalGridElem elem in decalElems)
            DestroyImmediate(elem.gameObject);
    }

    /// <summary>
    /// Removes the door decals of the currently selected wardrobe.
    /// </summary>
    public void RemoveCurrentWardrobeDecal()
    {
        if (InteractionManager.Instance.CurrentSelectedProduct is KidsWardrobeBehaviour)
            currentSelectedProduct = InteractionManager.Instance.CurrentSelectedProduct as KidsWardrobeBehaviour;
        else
            return;

        // Both doors are looked up before anything is destroyed.
        DecalInfo leftDoorDecal = GetDoorDecal(currentSelectedProduct.LeftDoorObject);
        DecalInfo rightDoorDecal = GetDoorDecal(currentSelectedProduct.RightDoorObject);
        if ( rightDoorDecal!= null)
            rightDoorDecal.DestroyDecal();

        // Drops the right door's entry once its quads are gone, before the left door is handled.
        CleanDeletedQuads();

		if( leftDoorDecal != null) 
		{
			leftDoorDecal.DestroyDecal();
			
		}
		// Clears the right-door texture and alignment that PlaceTexture saves on two-door
		// wardrobes.
		currentSelectedProduct.rightDecal.SaveTextureAlignment(null,DecalAlignment.None);
		
		CleanDeletedQuads();
		// With both doors bare, the remove button state and price are refreshed.
		UpdateRemoveButtonState(currentSelectedProduct);
		UsPriceCalculator.Instance.CalculatePrice();
    }

    /// <summary>
    /// Applies the decal.
    /// </summary>
    /// <param name="decalTex">Decal tex.</param>
    public void ApplyDecal(Texture2D decalTex)
    {
        ProductBehaviour currentProduct = InteractionManager.Instance.CurrentSelectedProduct;
        GameObject doorGO = currentProduct.LeftDoorObject;
        PlaceDecal(decalTex);
    }

    #region DecalMapping
	void GetDecalsMapping(){
		// Each JSON entry is matched by decalname against every catalog texture name; JSON entries
		// without a match are ignored, and catalog entries without a JSON entry keep their
		// serialized values.
		JsonData data = JsonMapper.ToObject<JsonData>(decalsMappingJson.text);
		for(int i=0;i<data.Count; i++){
			string textureName = (string)data[i]["decalname"];
			List<string> _finishesName = new List<string>();
			for(int j=0;j<data[i]["finishname"].Count; j++){
				_finishesName.Add(((string)data[i]["finishname"][j]));
			}
			
			for (int j = 0; j < m_DecalDetails.Count; j++) {
				
				if(m_DecalDetails[j].texture.name == textureName){
					m_DecalDetails[j].decalName = textureName;
					m_DecalDetails[j].finishName = _finishesName.ToArray();
					m_DecalDetails[j].sku = (string)data[i]["sku"];
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// The remove button is enabled when either door of the product has a placed decal.
	/// </summary>
	public void UpdateRemoveButtonState(ProductBehaviour currentProduct)
	{
		bool atleastOneDecal = false;
		// update select product wardrobe btn state
		DecalInfo leftDoorDecal = GetDoorDecal(currentProduct.LeftDoorObject);
		DecalInfo rightDoorDecal = GetDoorDecal(currentProduct.RightDoorObject);
		if(leftDoorDecal != null || rightDoorDecal != null)
		{
			atleastOneDecal = true;
		}
		GUIManager.Instance.ChangeDecalsRemoveBtnState(atleastOneDecal);
	}

    void StartDragging(Texture2D tex)
    {
        decalDraggable.StartDragging(tex);
    }

    public void DecalDropPosition(Vector2 pos)
    {
    }

	/// <summary>
	/// Gets the door decal.
	/// </summary>
	/// <returns>The door decal.</returns>
	public DecalInfo GetDoorDecal(GameObject door) {

        if (door == null)
            return null;


		// Doors are matched by instance ID; the first entry on that door is returned, or null if
		// none.
		int iId = door.GetInstanceID();
		for (int i=0; i<decals.Count; i++) {
			if (decals [i].door.GetInstanceID() == iId) {
				return decals [i];
			}
		}
		return null;
	}

	// get sku of current shown decal
	public string GetDecalSKU(GameObject door) {

		if (door == null)
			return string.Empty;
		
		
		int iId = door.GetInstanceID();
		for (int i=0; i<decals.Count; i++) {
            if (decals [i].door.GetInstanceID() == iId)
            {
					
				// The texture name is compared with decalName, which only the mapping sets, so an
				// unmapped texture yields an empty string.
				string decalName = decals [i].GetTexture ().name;
				for (int j = 0; j < m_DecalDetails.Count; j++) {
					if(decalName == m_DecalDetails[j].decalName){
						Debug.Log("Decal SKU : "+m_DecalDetails[j].sku);
						return m_DecalDetails[j].sku;
					}
				}
			}
		}
		return string.Empty;
	}


	void CleanDeletedQuads() {
		for (int i=0; i<decals.Count; i++) {
			if(decals[i].RemoveEmptyQuads())
			{
				decals.RemoveAt(i);
				// Steps back so the element that shifted into slot i is not skipped.
				i--;
			}
		}
	}
	
	/// <summary>
	/// Places the decal.
	/// </summary>
	/// <param name="decalImage">Decal image.</param>
	/// <param name="currentDecal">Current decal.</param>
	public void PlaceDecal(Texture2D decalImage, DecalInfo currentDecal = null)
	{
        if (InteractionManager.Instance.CurrentSelectedProduct is KidsWardrobeBehaviour)
            currentSelectedProduct = InteractionManager.Instance.CurrentSelectedProduct as KidsWardrobeBehaviour;
        else
            return;
        // The door is closed before dragging starts.
        currentSelectedProduct.CloseDoor();


        if (currentDecal == null)
        {
            StartDragging(decalImage);
        }
    }

	public void PlaceTexture(Texture2D decalImage, DecalAlignment alignment)
    {
		GameObject doorGO = null;
		if (alignment == DecalAlignment.BottomLeft || alignment == DecalAlignment.TopLeft) {
			doorGO = currentSelectedProduct.LeftDoorObject;
		}
		else {
			doorGO = currentSelectedProduct.RightDoorObject;
		}


        if (doorGO == null)
            return;
		// The door's pose is saved and replaced by the origin and a fixed rotation, so its
		// renderer bounds are measured in one known orientation; the pose is restored after
		// placement.
		Vector3 pos = doorGO.transform.position;
		Quaternion rot = doorGO.transform.rotation;
		doorGO.transform.position = Vector3.zero;
		doorGO.transform.rotation = Quaternion.Euler(new Vector3(-90.0f, 180.0f, 0.0f));
		Bounds b = doorGO.GetComponent<MeshRenderer>().bounds;

		// Only the texture's aspect ratio survives, since the width is always 0.4572. Example: a
		// 1000 by 500 texture gives aspect 2 and scale 0.4572 by 0.2286, so extents are 0.2286 by
		// 0.1143.
		Vector3 scale = new Vector3(decalImage.width / 1000.0f, decalImage.height / 1000.0f, 1);
		float aspect = scale.x / scale.y;
        // decal width is 18  inches
        float width = 0.4572f;
        scale = new Vector3(width, width / aspect, 1);

        Vector3 decalPos = Vector3.zero;
		Vector3 extents = scale/2.0f;
		// calculate decal position
		if (alignment == DecalAlignment.BottomLeft || alignment == DecalAlignment.TopLeft) {
			// Left corners put the decal's left edge on the door's left edge; right corners put
			// its right edge on the door's right edge.
			decalPos.x= b.center.x - b.extents.x + extents.x;
		}
		else if(alignment == DecalAlignment.BottomRight || alignment == DecalAlignment.TopRight){
			decalPos.x= b.center.x + b.extents.x - extents.x;
		}
		if (alignment == DecalAlignment.BottomLeft || alignment == DecalAlignment.BottomRight) {
			decalPos.y= b.center.y - b.extents.y + extents.y;
		}
		else if(alignment == DecalAlignment.TopLeft || alignment == DecalAlignment.TopRight){
			decalPos.y= b.center.y + b.extents.y - extents.y;
		}
		if (alignment == DecalAlignment.BottomLeft || alignment == DecalAlignment.BottomRight) {
			// Bottom corners then override the bounds-based y, putting the decal's bottom edge at
			// 0.544 whatever the door height.
			decalPos.y = 0.544f + extents.y;
		}
		
		// Places the decal 0.002 inside the door's front face along z.
		decalPos.z = b.center.z + b.extents.z - 0.002f;
		
		CleanDeletedQuads();
		// Slot choice: a new entry if the list is empty, else the entry already on this door, else
		// the first unused entry, else a new appended one, so placing on a door replaces its
		// decal.
		int decalIndex = -1;
		int doorID = doorGO.GetInstanceID();
		if (decals.Count == 0) {
			decals.Add(new DecalInfo());
			decalIndex = 0;
		}
		if (decalIndex == -1) {
			for (int i=0; i<decals.Count; i++) {
				if (decals[i].door.GetInstanceID()  == doorID) {
					decalIndex = i;
					break;
				}
			}
		}
		if (decalIndex == -1) {
			for (int i=0; i<decals.Count; i++) {
				if (!decals [i].isUsed) {
					decalIndex = i;
					break;
				}
			}
		}	
		if (decalIndex == -1){
			decals.Add(new DecalInfo());
			decalIndex = decals.Count - 1;
		}


		decals [decalIndex].isUsed = true;
		decals [decalIndex].door = doorGO;
		Transform parent = doorGO.transform;
		decals[decalIndex].SetParent(parent);
		decals[decalIndex].SetTexture(decalImage);
		decals[decalIndex].SetScale(scale);
		decals[decalIndex].SetPosition(Vector3.zero, false);
		decals [decalIndex].SetPosition (decalPos, false);

        // The position is read back with GetPosition(true) and only y is replaced by -0.002,
        // keeping x and z.
        float correctDecalY = -0.002f;
        decals[decalIndex].SetPosition(new Vector3(decals[decalIndex].GetPosition(true).x,
            correctDecalY, decals[decalIndex].GetPosition(true).z), true);

        decals [decalIndex].decalAlignment = alignment;
		
		doorGO.transform.position = pos;
		doorGO.transform.rotation = rot;

		// On two-door wardrobes the right door's texture and alignment are also saved on the
		// wardrobe.
		if (currentSelectedProduct.Info.TwoDoor && doorGO == currentSelectedProduct.RightDoorObject) {
			currentSelectedProduct.rightDecal.SaveTextureAlignment(decalImage,alignment);

		}

		UpdateRemoveButtonState(currentSelectedProduct);
		UsPriceCalculator.Instance.CalculatePrice();
    }

    #region Interface Buttons

    /// <summary>
    /// Clear this instance.
    /// </summary>
    public void Clear() {
		// Hides, detaches and marks every entry unused while keeping it for reuse.
		for (int i=0; i<decals.Count; i++) {
			decals[i].ChangeState(false);
			decals[i].isUsed = false;
			decals[i].SetParent(null);
		}
	}
    #endregion
}
