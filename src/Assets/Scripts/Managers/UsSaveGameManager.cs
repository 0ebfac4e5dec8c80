/*
 * Saves and restores room configurations as JSON text files in a folder under the persistent data
 * path. SaveGame gathers the front and left wall products, the floor and wall material indices and
 * the room width into a UsSaveInfo, serialises it with LitJson and writes it under a timestamp
 * name. The name is kept in fileName so SaveSnap can store a matching PNG thumbnail. LoadGame
 * fills a panel with one cloned row per save, newest first. LoadTapped reads the chosen file into
 * _curJsonTxt and starts LoadModulesStaggered, which clears the modules and reapplies room size
 * and materials. DelBtnTapped removes a save and its thumbnail, then rebuilds or closes the panel.
 */
using System;
using UnityEngine;
using System.Collections;
using LitJson;
using System.IO;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class UsSaveGameManager : Singleton<UsSaveGameManager> {

	protected const string _SAVE_FOLDER = "savegames";

	/// <summary>
	/// A hidden template row: LoadGame clones it for each save and keeps it when clearing old rows.
	/// </summary>
	[SerializeField]
	protected GameObject m_LoadElementUIPrefab;
	[SerializeField]
	protected GameObject m_LoadGamePanel;

	/// <summary>
	/// The last JSON saved or loaded. LoadModulesStaggered parses this field, so LoadTapped must
	/// fill it before starting that coroutine.
	/// </summary>
	protected string _curJsonTxt;

	public string ConfigJSON { get { return _curJsonTxt; } }

	/// <summary>
	/// JsonMapper writes these public fields by name, so renaming one changes the JSON keys that
	/// LoadModulesStaggered expects.
	/// </summary>
	[Serializable]
	protected struct UsSaveInfo
	{
		public ProductInfo[] FrontModuleIdList;
		public ProductInfo[] LeftModuleIdList;
		public int FloorMatIndex;
		public int WallMatIndex;
        public float RoomWidth;
	}
    /// <summary>
    /// Shared between SaveGame, which sets it, and SaveSnap, which reuses it. A snapshot therefore
    /// pairs with the most recent save.
    /// </summary>
    string fileName;

	protected string _saveGameFolder = string.Empty;
	/// <summary>
	/// Built once from the persistent data path and cached.
	/// </summary>
	protected string SaveGameFolder {
		get {
			if(string.IsNullOrEmpty(_saveGameFolder))
			{
				_saveGameFolder = Application.persistentDataPath + "/" + _SAVE_FOLDER;
			}
			return _saveGameFolder;
		}
	}

	// Use this for initialization
	void Start () {
	}

	[ContextMenu("Test Save")]
	public void SaveGame()
	{
		UsSaveInfo saveInfo = new UsSaveInfo();
		// Each behaviour is reduced to its Info, in the wall order produced by GetModulesForWall.
		saveInfo.FrontModuleIdList = Array.ConvertAll( GetModulesForWall(ProductInfo.ProductPlacement.Front), x => x.Info);

		saveInfo.LeftModuleIdList = Array.ConvertAll( GetModulesForWall(ProductInfo.ProductPlacement.Left), x => x.Info);
		saveInfo.FloorMatIndex = Singleton<FloorMaterialManager>.Instance.CurrentMatIndex;
		saveInfo.WallMatIndex = Singleton<WallMaterialManager>.Instance.CurrentMatIndex;

        saveInfo.RoomWidth = Singleton<RoomResize>.Instance.RoomWidth;

        Debug.Log("saved room width: " + saveInfo.RoomWidth);
		string json = JsonMapper.ToJson(saveInfo);
		
		Debug.Log("json out: \n" + json);
		_curJsonTxt = json;
		if(!Directory.Exists(SaveGameFolder))
		{
			Directory.CreateDirectory(SaveGameFolder);
		}
        // The name uses the day name, day, month abbreviation, two-digit year and a 12-hour time
        // with dots and an AM/PM designator. It has one-second resolution, so two saves in the
        // same second write the same file.
        fileName = DateTime.Now.ToString("ddd,d-MMM-yy,h.mm.sstt");
		Debug.Log("fileName: " + fileName);
		File.WriteAllText(SaveGameFolder + "/" + fileName +".txt", json);
	}

	protected ProductBehaviour[] GetModulesForWall(ProductInfo.ProductPlacement wall)
	{
		// Collects bottom-position products on the wall, then hanging lofts on the same wall.
		List<ProductBehaviour> productList = new List<ProductBehaviour>(Singleton<ConfigManager>.Instance.GetProductListByPosition(ProductInfo.ProductPosition.Bottom,wall));
		productList.AddRange(Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.HangingLoft,wall));
		ProductBehaviour[] products = productList.ToArray();
		//Sort by product placement
		if(wall == ProductInfo.ProductPlacement.Front)
			Array.Sort( products, (a,b)=>a.transform.localPosition.x.CompareTo(b.transform.localPosition.x) );
		else
			Array.Sort( products, (a,b)=> { return b.transform.localPosition.z.CompareTo(a.transform.localPosition.z); } );
		return products;
	}

	/// <summary>
	/// Inserts each bottom product's wall unit and loft right after it. insOffset counts earlier
	/// insertions: for bottoms [A, B] where A has wall unit W and loft L, W goes at 1, L at 2, and
	/// anything for B at 1+2+1 = 4, giving [A, W, L, B, ...].
	/// </summary>
	protected ProductBehaviour[] AddTopModules(ProductBehaviour[] bottomProducts)
	{
		int insOffset = 0;
		List<ProductBehaviour> collectList = new List<ProductBehaviour>(bottomProducts);
		for(int x=0; x<bottomProducts.Length; x++)
		{
			ProductBehaviour wuObj = bottomProducts[x].WallUnitModelObj;
			if(wuObj != null)
			{
				Debug.LogFormat("Inserting top item {0} at {1}", wuObj.Info, x+insOffset+1);
				collectList.Insert(x+insOffset+1, wuObj);
				insOffset++;
			}
			GameObject loftObj = bottomProducts[x].LoftObj;
			if(loftObj != null)
			{
				ProductBehaviour loftBeh = loftObj.GetComponent<ProductBehaviour>();
				if(loftBeh != null)
				{
					Debug.LogFormat("Inserting top item {0} at {1}", loftBeh.Info, x+insOffset+1);
					collectList.Insert(x+insOffset+1, loftBeh);
					insOffset++;
				}
			}
		}

		return collectList.ToArray();
	}

	IEnumerator SnapSave_Routine()
	{
		// Clears the selection, waits half a second, then requests a screenshot with SaveSnap as
		// the callback.
		Singleton<SelectionManager>.Instance.CurSelectedModule = null;

		yield return new WaitForSeconds(0.5f);

		Singleton<ScreenShotManager>.Instance.TakeSnap(SaveSnap);
	}

	public void SaveSnap(Texture2D tex)
	{
		// Uses the same base name as the JSON file, which is how LoadGame later finds the
		// thumbnail.
		File.WriteAllBytes(SaveGameFolder + "/" + fileName + ".png", tex.EncodeToPNG());
        Singleton<DialogManager>.Instance.ShowMessage("Info", "Config saved as " + fileName);
	}

	[ContextMenu("Test Load")]
	public void LoadGame()
	{
		if(Directory.Exists(SaveGameFolder))
		{
			string[] fileList = Directory.GetFiles(SaveGameFolder,"*.txt");
			if(fileList.Length <= 0)
			{
				Singleton<DialogManager>.Instance.ShowMessage("Info", "No Saved config found.");
				return;
			}
			m_LoadGamePanel.SetActive(true);
			// Removes rows from an earlier listing but keeps the template, which the loop below
			// clones.
			foreach(Transform child in m_LoadElementUIPrefab.transform.parent)
			{
				if(child.gameObject != m_LoadElementUIPrefab)
				Destroy(child.gameObject);
			}
			//Sort file list by dates
			Array.Sort(fileList,(x,y)=>{ return new FileInfo(y).LastWriteTime.CompareTo(new FileInfo(x).LastWriteTime); });
			foreach(string file in fileList)
			{
				Debug.Log("saved file: " + file);
				FileInfo fileInfo = new FileInfo(file);
				GameObject elementObj = Instantiate(m_LoadElementUIPrefab);
				elementObj.transform.SetParent( m_LoadElementUIPrefab.transform.parent );
				elementObj.transform.localScale = Vector3.one;
				elementObj.SetActive(true);
				LoadElementUI loadUi = elementObj.GetComponent<LoadElementUI>();
				// Strips the extension, so "name.txt" becomes "name". This is also the key
				// LoadTapped and DelBtnTapped rebuild paths from.
				string fileName = fileInfo.Name.Substring(0, fileInfo.Name.LastIndexOf(fileInfo.Extension));
				loadUi.LoadName = fileName;
				string thumbFile = SaveGameFolder + "/" + fileName + ".png";
				if(File.Exists(thumbFile))
				{
					// LoadImage resizes the texture to the PNG's own dimensions, so 320x240 is
					// only a starting size.
					Texture2D sTex = new Texture2D(320,240,TextureFormat.RGB24,false,false);
					sTex.LoadImage(File.ReadAllBytes(thumbFile));
					loadUi.Thumbnail = sTex;
				}
			}
		}
		else
		{
			Singleton<DialogManager>.Instance.ShowMessage("Info", "No Saved config found.");
			return;
		}
	}

	IEnumerator LoadModulesStaggered()
	{
		// Existing modules are destroyed first, with a 0.1 s wait before the saved JSON is parsed.
		Singleton<ModuleManager>.Instance.DestroyAllModules();
		yield return new WaitForSeconds(0.1f);
		UsSaveInfo saveInfo = JsonMapper.ToObject<UsSaveInfo>( _curJsonTxt );

        // A width of zero leaves the room size as it is. When resizing, the length is always set
        // to 15.
        if(saveInfo.RoomWidth > 0)
        {
            Debug.Log("loaded room width: " + saveInfo.RoomWidth);
            Singleton<ResizeRoom>.Instance.NewWidth = saveInfo.RoomWidth;
            Singleton<ResizeRoom>.Instance.NewLength = 15;
            Singleton<ResizeRoom>.Instance.UpdateSize();
        }

        Singleton<FloorManager>.Instance.SetFloorMat(saveInfo.FloorMatIndex);
        Singleton<WallManager>.Instance.SetWallMat(saveInfo.WallMatIndex);
	}

	[ContextMenu("Clear Saves")]
	public void ClearAll()
	{
		if(Directory.Exists(SaveGameFolder))
		{
			// A recursive delete that removes every save and thumbnail at once.
			Directory.Delete(SaveGameFolder,true);
		}
	}
    public void LoadTapped(string saveName)
    {
		// The panel closes before the file check, so an error message appears with the panel
		// already hidden.
		m_LoadGamePanel.SetActive(false);
		string filePath = SaveGameFolder + "/" + saveName + ".txt";
		if(File.Exists(filePath))
		{
			_curJsonTxt = File.ReadAllText(filePath);
			StartCoroutine(LoadModulesStaggered());
		}
		else
		{
			Singleton<DialogManager>.Instance.ShowMessage("Info", "Something went wrong while loading the saved config");
			return;
		}
    }
    public void DelBtnTapped(string saveName)
    {
		string filePath = SaveGameFolder + "/" + saveName + ".txt";
		string thumbPath = SaveGameFolder + "/" + saveName + ".png";
		if(File.Exists(filePath))
		{
			File.Delete(filePath);
			// File.Delete does not throw when the thumbnail is absent.
			File.Delete(thumbPath);
			string[] fileList = Directory.GetFiles(SaveGameFolder,"*.txt");
			// The list is rebuilt if other saves remain; otherwise the now-empty panel is closed.
			if(fileList.Length > 0)
				LoadGame();
			else
				m_LoadGamePanel.SetActive(false);
		}
		else
		{
			Singleton<DialogManager>.Instance.ShowMessage("Info", "Something went wrong while loading the saved config");
			return;
		}
    }
}
