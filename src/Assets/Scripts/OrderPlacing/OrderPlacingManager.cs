/*
 * Runs the in-app ordering flow against a web store API. On start it registers the app to get an
 * access token, then fetches component prices (cached in a local file and indexed by SKU) and the
 * client configuration. On submit it builds a JSON order from the scene's SKUs, posts it to create
 * an order or add a line item, uploads the saved configuration JSON for that line item, and then
 * opens the checkout page in an embedded web view. Each step is a coroutine that starts the next
 * one on success, and they share the access token, order number and order token held in fields.
 * Failures hide the web view and lift the interaction blocker, and a room counter names each line
 * item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using System;
using LitJson;
using System.Linq;

public class OrderPlacingManager : Singleton<OrderPlacingManager>
{
	protected const string SERVER_URL = "www.welnenia.example";
	
	// Production
	protected const string API_HOST_NAME = "https://www.welnenia.example";
	
	protected const string APP_REG_URL = API_HOST_NAME + "/api/app_registration";
	/// <summary>
	/// Constants that end in "token=" expect the access token from app registration to be appended
	/// before the request is sent.
	/// </summary>
	protected const string CLIENT_CONFIG_URL = API_HOST_NAME + "/api/client_configurations?client=urban_storage&token=";
	protected const string COMPONENT_PRICE_URL = API_HOST_NAME + "/api/wardrobes/components?token=";
	protected const string ACCESS_TOKEN_REQUEST_URL = API_HOST_NAME + "/api/orders?token=";
	protected const string STORE_HOME_URL = API_HOST_NAME;
	protected const string CART_URL = API_HOST_NAME + "/cart";
		
	/// <summary>
	/// JSON keys read from the registration and order-creation responses.
	/// </summary>
	protected const string ACCESS_TOKEN_MAP_STRING = "spree_api_key";
	protected const string ORDER_NUMBER_MAP_STRING = "number";
	protected const string ORDER_TOKEN_MAP_STRING = "token";

	
	[SerializeField]
	protected GameObject m_InteractionBlocker;
	[SerializeField]
	protected GameObject m_WebviewCloseBtn;

	/// <summary>
	/// Default variant ID, used for line items until WaitForClientConfig replaces it with the value
	/// from the server.
	/// </summary>
	protected int m_VariantID = 11472;

	[SerializeField]
	protected TextAsset m_PriceDetailsJSON;
	[SerializeField]
	protected string m_PriceDetailsFileName;
	/// <summary>
	/// Full cache path, built lazily by SavedFileName.
	/// </summary>
	protected string m_SavedFileName;
	protected JsonData _jsonDataMapper;
	protected JsonData _jsonPriceDataFromSceneFile;

	/// <summary>
	/// Stays null until WaitForAccessTokenRequest succeeds, and WaitForCreatingOrder refuses to
	/// place an order while it is null.
	/// </summary>
	protected string m_AccessTokenString;
	protected string m_ULContactNumber;
	/// <summary>
	/// Set by WaitForCreatingOrder and cleared by ClearCookies; AddLineItem puts the order number
	/// into its URL and DoCheckout puts both into the checkout URL.
	/// </summary>
	protected string m_OrderNumber;
	protected string m_OrderTokenString;

	protected Texture2D m_CombinedImage;

	/// <summary>
	/// When true, the next DoCheckout shows only the registration page; after that, each call also
	/// loads the cart page. WaitForCreatingOrder sets it back to true for every new order.
	/// </summary>
	bool firstTime = true;
	/// <summary>
	/// Collects the IDs returned when an order is created and when a line item is added.
	/// </summary>
	List<int> m_AddedLineItemIDs = new List<int>();

	UniWebView _webView;

	public bool CheckoutInProgress { get; set;}

	/// <summary>
	/// Number of image uploads still pending. The upload that triggers checkout waits until this
	/// reaches zero.
	/// </summary>
	protected int runningCoroutines;

	/// <summary>
	/// True from the moment a room is started until the next checkout (or a failed upload). While
	/// it is true, NewRoomButtonTapped refuses to start another room.
	/// </summary>
	bool newRoomBtnTapped;
	
	/// <summary>
	/// If m_PriceDetailsFileName is empty, the path ends in a bare slash.
	/// </summary>
	public string SavedFileName
	{
		get
		{
			if(string.IsNullOrEmpty(m_SavedFileName))
			{
				m_SavedFileName = Application.persistentDataPath + "/" + m_PriceDetailsFileName; 
			}
			
			return m_SavedFileName;
		}
	}

	public int VariantID
	{
		get
		{
			return m_VariantID;
		}
	}	

	public string OrderNumber
	{
		get
		{
			return m_OrderNumber;
		}
	}

	public string OrderTokenString
	{
		get
		{
			return m_OrderTokenString;
		}
	}

	public string RoomName
	{
		get
		{
			// For example, roomNumber 3 gives "Room 3". This string becomes room_name in the
			// order's line item.
			return string.Format("Room {0}", roomNumber);
		}
	}

	/// <summary>
	/// Creation of the web view is deferred through WaitAndExecute with 10 as its argument.
	/// HideUniWebView tolerates _webView still being null before then.
	/// </summary>
	private void Start()
	{
		newRoomBtnTapped = true;

		Singleton<NorvanorUtil>.Instance.WaitAndExecute(10, delegate {
			_webView = CreateWebView();
		});
		
		string url = APP_REG_URL;
		Debug.Log("App registration URL : " + url);
		// Adding a form makes the registration request a POST. It carries one fixed field.
		WWWForm form = new WWWForm();
		form.AddField("var1", "value1");
		WWW www = new WWW(url, form);
		StartCoroutine(WaitForAccessTokenRequest(www));
	}


	UniWebView CreateWebView()
	{
		// Reuses an existing GameObject named WebView if one exists, but each call adds a new
		// UniWebView component to it.
		GameObject go = GameObject.Find( "WebView" );
		if( go == null )
		{
			go = new GameObject( "WebView" );
		}
		UniWebView webView = go.AddComponent<UniWebView>();
		// 	Modify the below line to update the inset margins according to the screen dimensions.
		webView.insets = new UniWebViewEdgeInsets(50 * Screen.height / 768, 50 * Screen.width / 1024, 50 * Screen.height / 768, 50 * Screen.width / 1024);

		webView.backButtonEnable = false;

		webView.OnLoadBegin += OnLoadBegin;
		webView.OnLoadComplete += OnLoadComplete;
		webView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
		webView.OnWebViewShouldClose += OnWebViewShouldClose;
		return webView;
	}

	private void OnLoadBegin(UniWebView webView, string loadingUrl)
	{
		Debug.Log("Loading " + webView.currentUrl);
		// Navigating to the continue-shopping link or to the store home page stops the load and
		// hides the view, which returns the user to the app.
		if(loadingUrl.Contains("?src=cart_contshop") || loadingUrl.Equals(OrderPlacingManager.STORE_HOME_URL))
		{

			_webView.Stop();
			HideUniWebView();
		}
	}

	private void OnLoadComplete( UniWebView webView, bool success, string errorMessage )
	{
		Debug.Log("Loading done : " + webView.currentUrl);
		webView.SetShowSpinnerWhenLoading(false);
	}

	private void OnEvalJavaScriptFinished( UniWebView webView, string result )
	{
		Debug.Log("Evaluating javacript done with setting cookie : " + result);
	}

	/// <summary>
	/// Returning false keeps the view object alive. It is only hidden, so later checkouts can reuse
	/// it.
	/// </summary>
	private bool OnWebViewShouldClose( UniWebView webView )
	{
		Debug.Log("Back button click detected");
		HideUniWebView();
		return false;
	}	


	/// <summary>
	/// Loops until registration succeeds. While offline it shows the toast once and polls every
	/// second. On an HTTP error it waits one second and sends a fresh request, with no limit on
	/// attempts.
	/// </summary>
	IEnumerator WaitForAccessTokenRequest(WWW www)
	{
		yield return new WaitForEndOfFrame();
		
		bool downloaded = false;
		bool msgShown = false;
		while(!downloaded)
		{
			// The request already started when the WWW was constructed. This check only decides
			// whether to wait on it or keep polling.
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				if(!msgShown)
				{
					Debug.Log("No network connection detected and using last saved wardrobe details, if any exists");
					DlgManager.Instance.ShowToastMessage("No network connection detected");	
					msgShown = true;
				}
				yield return new WaitForSeconds(1.0f);
			}
			else
			{
				yield return www;

				if(www.error == null)
				{
					Debug.Log("Access token request success");
	
					_jsonDataMapper = JsonMapper.ToObject<JsonData>( www.text);
					m_AccessTokenString =  (string)_jsonDataMapper[ACCESS_TOKEN_MAP_STRING];
	
					Debug.Log("Access token string received");

					// Both follow-up requests need the token, so they can start only here.
					DownloadPriceDetails();
					ObtainClientConfig();
	
					downloaded = true;
				}
				else
				{
					Debug.Log("Access token request failed with error : " + www.error);
					yield return new WaitForSeconds(1.0f);
					WWWForm form = new WWWForm();
					form.AddField("var1", "value1");
					// A finished WWW cannot be re-sent, so each retry builds a new request.
					www = new WWW(APP_REG_URL, form);
				}
			}
		}
	}


	public void DownloadPriceDetails()
	{
		string url = COMPONENT_PRICE_URL + m_AccessTokenString;
		// The logged URL leaves out the token.
		Debug.Log("Price details URL : " + COMPONENT_PRICE_URL);
		WWW www = new WWW(url);
		StartCoroutine(WaitForPriceDetails(www));
	}

	/// <summary>
	/// Same retry pattern as registration, but with a 30-second offline poll and a 5-second retry
	/// delay; retries reuse the original URL, token included.
	/// </summary>
	private IEnumerator WaitForPriceDetails(WWW www)
	{
		yield return new WaitForEndOfFrame();

		Debug.Log("Saved file name: " + SavedFileName);

		bool downloaded = false;
		bool msgShown = false;
		while(!downloaded)
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				if(!msgShown)
				{
					Debug.Log("No network connection detected and using last saved wardrobe details, if any exists");
					DlgManager.Instance.ShowToastMessage("No network connection detected");	
					msgShown = true;
				}
				yield return new WaitForSeconds(30.0f);
			}
			else
			{
				yield return www;
				
				if(www.error == null)
				{
					Debug.Log("New prices are downloaded fron the server with data : " + www.text);
					// The file is written first, so SaveAndLoadPriceJsonFileLocally finds it
					// non-empty and parses prices back from disk rather than from the string it is
					// given.
					File.WriteAllText(SavedFileName, www.text);

					SaveAndLoadPriceJsonFileLocally(www.text);
					
					downloaded = true;
				}
				else
				{
					Debug.Log("Request failed with error : " + www.error);
					yield return new WaitForSeconds(5.0f);
					www = new WWW(www.url);
				}
			}
		}
	}

	[System.Serializable]
	public class Variants
	{
		public string sku;
		public float price;
	}

	[System.Serializable]
	public class Data
	{
		public List<Variants> variants;
	}

	[System.Serializable]
	public class PriceDetails
	{
		public string status;
		public Data data;
	}

	PriceDetails m_PriceDetails;
	Dictionary<string, float> m_SKUPricePair = new Dictionary<string, float>();
	
	/// <summary>
	/// Prefers whatever is already in the file. The data argument is written and parsed only when
	/// the file is missing or empty.
	/// </summary>
	void SaveAndLoadPriceJsonFileLocally(string data)
	{
		Debug.Log("Saved file name : " + SavedFileName);
		
		if(File.Exists(SavedFileName) && File.ReadAllText(SavedFileName).Length > 0)
		{
			// JsonMapper fills PriceDetails by matching JSON keys to field names (status, data,
			// variants, sku, price), so renaming those fields breaks parsing.
			m_PriceDetails = JsonMapper.ToObject<PriceDetails>(File.ReadAllText(SavedFileName));
		}
		else
		{
			File.WriteAllText(SavedFileName, data.ToString());			
			m_PriceDetails = JsonMapper.ToObject<PriceDetails>(File.ReadAllText(SavedFileName));
		}
		
		SavePriceToDictionary();
	}
	
	void SavePriceToDictionary()
	{
		// The first price seen for a SKU wins. If "A" is already stored at 10, a later download
		// listing "A" at 12 leaves it at 10.
		foreach (var variant in m_PriceDetails.data.variants) {
			if(!m_SKUPricePair.ContainsKey( variant.sku))
			{				
				m_SKUPricePair.Add( variant.sku, variant.price );
			}
		}

		// Totals are recalculated once the dictionary is filled.
		Singleton<UsPriceCalculator>.Instance.CalculatePrice();
	}
	

	/// <summary>
	/// Returns 0 for an unknown SKU. Use GetSKUAvailability to tell a missing SKU from one priced
	/// at zero.
	/// </summary>
	public float GetPrice( string skuCode )
	{
		if(m_SKUPricePair.ContainsKey( skuCode ))
		{
			return m_SKUPricePair[skuCode];
		}

		return 0.0f;
	}

	public bool GetSKUAvailability(string sku)
	{
		return m_SKUPricePair.ContainsKey(sku);
	}
	
	void ObtainClientConfig()
	{
		string url = CLIENT_CONFIG_URL + m_AccessTokenString;
		Debug.Log("Client config URL : " + CLIENT_CONFIG_URL);
		WWW www = new WWW(url);
		StartCoroutine(WaitForClientConfig(www));
	}	
	
	/// <summary>
	/// Makes a single attempt with no retry. On failure the variant ID keeps its default and the
	/// contact number stays unset.
	/// </summary>
	private IEnumerator WaitForClientConfig(WWW www)
	{
		yield return www;
		
		if(www.error == null)
		{
			Debug.Log("Successfully loaded client configuration with text: \n" + www.text);
			_jsonDataMapper = JsonMapper.ToObject<JsonData>(www.text);
			
			// Reads the variant ID from the nested "data" object and converts it to int through
			// its string form.
			m_VariantID = int.Parse(_jsonDataMapper["data"]["wardrobe_WCUST0001_id"].ToString());
			
			m_ULContactNumber = (string)_jsonDataMapper["data"]["phone"];

			Debug.Log("Customized wardrobe variant ID : " + m_VariantID);
			Debug.Log("WelneNia contact number : " + m_ULContactNumber);
		}
		else
		{
			Debug.Log("WWW failed with error : " + www.error);
		}	
	}


	OrderInfo orderInfo = new OrderInfo();

	/// <summary>
	/// These classes are serialized by JsonMapper.ToJson, so their field names are the JSON keys
	/// the order API receives.
	/// </summary>
	[System.Serializable]
	public class BundleParts
	{
		public string sku;
		public int quantity;
	}

	[System.Serializable]
	public class LineItem
	{
		public string room_name;
		public int variant_id;
		public int quantity;
		public List<BundleParts> bundle_parts = new List<BundleParts>();
	}

	[System.Serializable]
	public class LineItemInfo
	{
		public LineItem line_item = new LineItem();
	}

	[System.Serializable]
	public class OrderLineItemInfo
	{
		public string channel;
		public string email;
		public List<LineItem> line_items = new List<LineItem>();
	}

	[System.Serializable]
	public class OrderInfo
	{
		public OrderLineItemInfo order = new OrderLineItemInfo();
	}

	/// <summary>
	/// Marks checkout as in progress and blocks input before posting. The whole order is one JSON
	/// body, encoded as ASCII, so any non-ASCII character becomes '?'.
	/// </summary>
	public void CreateNewOrder()
	{
		CheckoutInProgress = true;

		ShowInteractionBlocker(true);

		string url = ACCESS_TOKEN_REQUEST_URL + m_AccessTokenString;
		Debug.Log("New order URL : " + ACCESS_TOKEN_REQUEST_URL);
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		
		byte[] data = Encoding.ASCII.GetBytes(GetAllSKUsinString().ToCharArray());
		
		WWW www = new WWW(url, data, headers);
		StartCoroutine(WaitForCreatingOrder(www));
	}
	
	/// <summary>
	/// The token is checked only after the first frame. Going offline costs one 5-second grace
	/// wait: if the connection is still down on the next pass, the order fails. Any HTTP error
	/// fails immediately with a toast, with no retry.
	/// </summary>
	private IEnumerator WaitForCreatingOrder(WWW www)
	{
		yield return new WaitForEndOfFrame();
		
		bool wwwSuccess = false;
		bool wwwFailed = false;
		bool msgShown = false;

		if(m_AccessTokenString != null)
		{
			while(!wwwSuccess && !wwwFailed)
			{
				if(Application.internetReachability == NetworkReachability.NotReachable)
				{
					if(!msgShown)
					{
						Debug.Log("No internet connection detected");
						msgShown = true;
						yield return new WaitForSeconds(5.0f);
					}
					else
					{
						Debug.Log("There is no internet connection available. Failed to create new order");
						DlgManager.Instance.ShowToastMessage("No network connection available");
						HideUniWebView();

						wwwFailed = true;
					}
				}
				else
				{
					yield return www;
					
					if(www.error == null)
					{
						Debug.Log("Created new order successfully");
						_jsonDataMapper = JsonMapper.ToObject<JsonData>(www.text);
						
						m_OrderNumber = (string)_jsonDataMapper[ORDER_NUMBER_MAP_STRING];
						m_OrderTokenString =  (string)_jsonDataMapper[ORDER_TOKEN_MAP_STRING];

						// Only the first line item in the response is recorded. GetAllSKUsinString
						// always sends exactly one.
						int lineItemID = int.Parse(_jsonDataMapper["line_items"][0]["id"].ToString());
						m_AddedLineItemIDs.Add(lineItemID);

						Debug.Log("Order number : " + m_OrderNumber);
						Debug.Log("Added line item ID : " + lineItemID);

						// Resetting this makes the DoCheckout that follows this upload show the
						// registration page without switching to the cart.
						firstTime = true;

						StartCoroutine(UploadConfigJSON(lineItemID));
						
						wwwSuccess = true;
					}
					else
					{
						Debug.Log("Failed to create new order with error : " + www.error);
						DlgManager.Instance.ShowToastMessage("Failed to create new order");	
						HideUniWebView();
						
						wwwFailed = true;
					}
				}
			}
		}
		else
		{
			Debug.Log("Failed to create Access token string");
			DlgManager.Instance.ShowToastMessage("Failed to create new order");
			HideUniWebView();
		}
	}

	/// <summary>
	/// Builds a single line item for the current room. It holds every combined SKU with its count,
	/// one filler SKU from a reference wardrobe, and a sliding-system SKU for each placement whose
	/// first wardrobe has sliding doors.
	/// </summary>
	private string GetAllSKUsinString()
	{
		Dictionary<string, int> allSKUs = Singleton<ProductManager>.Instance.GetCombinedSKUs();

		orderInfo = new OrderInfo();

		orderInfo.order.channel = GetChannelString();
		orderInfo.order.email = string.Empty;

		LineItem lineItem = new LineItem();
		lineItem.room_name = RoomName;
		lineItem.variant_id = m_VariantID;
		lineItem.quantity = 1;
		foreach (KeyValuePair<string, int> skuData in allSKUs) {
			BundleParts bundlePart = new BundleParts();
			bundlePart.sku = skuData.Key;
			bundlePart.quantity = skuData.Value;
			lineItem.bundle_parts.Add(bundlePart);
		}

		ProductBehaviour[] wardrobes = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe);
		ProductBehaviour[] kidsWardrobes = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.KidsWardrobe);

		// Falls back to kids wardrobes only when there are no regular wardrobes.
		if(wardrobes.Length == 0)
		{
			wardrobes = kidsWardrobes;
		}
		
		if(wardrobes.Length > 0)
		{
			// Prefers the first swinging-door wardrobe and otherwise uses the first one. For
			// [sliding, swinging] the index is 1; for [sliding] FindIndex returns -1 and index 0
			// is used.
			int refWardrobeIndex = Array.FindIndex(wardrobes, x=>x.Info.DoorStyle == ProductInfo.DoorType.Swinging);
			ProductBehaviour refWardrobe = wardrobes[refWardrobeIndex == -1 ? 0 : refWardrobeIndex];

			BundleParts bundlePart = new BundleParts();
			bundlePart.sku = refWardrobe.SkuInfo.GetFillerSKU(refWardrobe.Info);
			bundlePart.quantity = 1;
			lineItem.bundle_parts.Add(bundlePart);
		}
		else
		{
			// Corner wardrobes supply the filler only when there are neither regular nor kids
			// wardrobes.
			ProductBehaviour[] cornerWardrobes = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.CornerWardrobe);
			if(cornerWardrobes.Length > 0)
			{
				BundleParts bundlePart = new BundleParts();
				bundlePart.sku = cornerWardrobes[0].SkuInfo.GetFillerSKU(cornerWardrobes[0].Info);
				bundlePart.quantity = 1;
				lineItem.bundle_parts.Add(bundlePart);
			}
		}

		// The left, front and right checks each look only at the first regular wardrobe in that
		// placement, so at most three sliding-system parts are added and kids wardrobes never add
		// one.
		if(Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left).Length > 0)
		{
			ProductBehaviour leftWardrobe = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Left)[0];
			if(leftWardrobe.Info.DoorStyle == ProductInfo.DoorType.Sliding)
			{
				BundleParts bundlePart = new BundleParts();
				bundlePart.sku = leftWardrobe.SkuInfo.GetSlidingsystemSKU(leftWardrobe);
				bundlePart.quantity = 1;
				lineItem.bundle_parts.Add(bundlePart);
			}
		}
		
		if(Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front).Length > 0)
		{
			ProductBehaviour frontWardrobe = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Front)[0];
			if(frontWardrobe.Info.DoorStyle == ProductInfo.DoorType.Sliding)
			{
				BundleParts bundlePart = new BundleParts();
				bundlePart.sku = frontWardrobe.SkuInfo.GetSlidingsystemSKU(frontWardrobe);
				bundlePart.quantity = 1;
				lineItem.bundle_parts.Add(bundlePart);
			}
		}
		
		if(Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right).Length > 0)
		{
			ProductBehaviour rightWardrobe = Singleton<ConfigManager>.Instance.GetProductListOfType(ProductInfo.ProductFamily.Wardrobe, ProductInfo.ProductPlacement.Right)[0];
			if(rightWardrobe.Info.DoorStyle == ProductInfo.DoorType.Sliding)
			{
				BundleParts bundlePart = new BundleParts();
				bundlePart.sku = rightWardrobe.SkuInfo.GetSlidingsystemSKU(rightWardrobe);
				bundlePart.quantity = 1;
				lineItem.bundle_parts.Add(bundlePart);
			}
		}

		orderInfo.order.line_items.Add(lineItem);

		// Produces {"order":{"channel":...,"email":"","line_items":[{"room_name":"Room
		// 1","variant_id":...,"quantity":1,"bundle_parts":[{"sku":...,"quantity":...}]}]}}.
		string infoString = JsonMapper.ToJson(orderInfo);
		Debug.Log("Line item data in string format : " + infoString);

		return infoString;
	}

	/// <summary>
	/// Returns a fixed channel string that is sent with every order.
	/// </summary>
	string GetChannelString()
	{
		return "urban-storage-android";
	}

	
	/// <summary>
	/// Appends the caller's line item to the order in m_OrderNumber, so an order must already
	/// exist. Like CreateNewOrder, it blocks input and sends ASCII-encoded JSON.
	/// </summary>
	public void AddLineItem(LineItemInfo lineItemInfo)
	{
		CheckoutInProgress = true;

		ShowInteractionBlocker(true);

		string lineItemString = JsonMapper.ToJson(lineItemInfo);
		Debug.Log("Line item data in string format : " + lineItemString);
		
		string url = API_HOST_NAME + "/api/orders/" + m_OrderNumber + "/line_items?token=" + m_AccessTokenString;
		Debug.Log("Adding line item URL : " + API_HOST_NAME + "/api/orders/" + m_OrderNumber + "/line_items");
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		
		byte[] data = Encoding.ASCII.GetBytes(lineItemString.ToCharArray());
		
		WWW www = new WWW(url, data, headers);
		StartCoroutine(WaitForAddingLineItem(www));
	}

	/// <summary>
	/// Mirrors WaitForCreatingOrder. Here success means an empty or null error, the new ID is read
	/// from the top-level "id", and an HTTP error hides the view without a toast.
	/// </summary>
	private IEnumerator WaitForAddingLineItem(WWW www)
	{
		yield return new WaitForEndOfFrame();

		bool wwwSuccess = false;
		bool wwwFailed = false;
		bool msgShown = false;
		while(!wwwSuccess && !wwwFailed)
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				if(!msgShown)
				{
					Debug.Log("No internet connection detected");
					msgShown = true;
					yield return new WaitForSeconds(5.0f);
				}
				else
				{
					Debug.Log("There is no internet connection available. Failed to create new order");
					DlgManager.Instance.ShowToastMessage("No network connection available");
					HideUniWebView();
					
					wwwFailed = true;
				}
			}
			else
			{
				yield return www;

				if(string.IsNullOrEmpty(www.error))
				{
					Debug.Log("Successfully added line item to the order : " + www.text);
					_jsonDataMapper = JsonMapper.ToObject<JsonData>(www.text);

					int lineItemID = int.Parse(_jsonDataMapper["id"].ToString());
					m_AddedLineItemIDs.Add(lineItemID);
					
					Debug.Log("Added line item ID : " + lineItemID);


					StartCoroutine(UploadConfigJSON(lineItemID));

					wwwSuccess = true;
				}
				else
				{
					Debug.Log("Failed to add line item to the order : " + www.error);
					HideUniWebView();

					wwwFailed = true;
				}
			}
		}
	}

	/// <summary>
	/// Saves the game so ConfigJSON is current, keeps a local copy named
	/// "&lt;order&gt;-&lt;lineItem&gt;.json" (order R1 with item 45 gives "R1-45.json"), then posts
	/// the same text as a multipart file with the order number and line item ID.
	/// </summary>
	public IEnumerator UploadConfigJSON(int lineItemID)
	{
		yield return new WaitForEndOfFrame();

		string url = @"http://renderfarm.welnenia.example/manifest_upload";
		Debug.Log("Upload config JSON URL : " + url);

		Singleton<UsSaveGameManager>.Instance.SaveGame();
		string jsonString = Singleton<UsSaveGameManager>.Instance.ConfigJSON;

		string fileName = string.Format("{0}-{1}.json", m_OrderNumber, lineItemID);
		File.WriteAllText(Application.persistentDataPath + "/" + fileName, jsonString);

		WWWForm form = new WWWForm();
		form.AddField("Content-Type", "multipart/form-data");	
		
		byte[] byteData = System.Text.Encoding.UTF8.GetBytes(jsonString);
		form.AddBinaryData("filedata", byteData, "/" + fileName, "multipart/form-data");
		form.AddField("Content-Length", byteData.Length);

		form.AddField("order_number", m_OrderNumber);
		form.AddField("line_item_id", lineItemID);
		form.AddField("type", string.Empty);

		WWW www = new WWW(url, form);
		StartCoroutine(WaitForUploadingJSON(www));
	}

	/// <summary>
	/// Success moves straight to checkout. Failure clears the checkout flag and blocker and lets
	/// the user start a new room, but leaves the web view as it was.
	/// </summary>
	private IEnumerator WaitForUploadingJSON(WWW www)
	{
		yield return new WaitForEndOfFrame();
		yield return www;

		if(www.error == null)
		{
			Debug.Log("Upload json success : " + www.text);
			DoCheckout();
		}
		else
		{
			Debug.Log("Failed to upload json : " + www.error);
			Debug.LogError(www.text);
			CheckoutInProgress = false;
			ShowInteractionBlocker(false);
			newRoomBtnTapped = false;
		}
	}

	/// <summary>
	/// Captures snapshots, then in the callback composes them into one PNG and uploads three images
	/// (composite, interior and exterior) for the line item. Checkout follows only after all three
	/// finish.
	/// </summary>
	public IEnumerator UploadImage(int lineItemID)
	{	
		yield return new WaitForEndOfFrame();
		string url = API_HOST_NAME + "/api/wardrobes/orders/uploads?token=" + m_AccessTokenString;
		Debug.Log("Upload image string : " + API_HOST_NAME + "/api/wardrobes/orders/uploads");

		WWWForm form = new WWWForm();

		// Taking the snapshot after increasing the max width to 1024
		Singleton<SocialNetworkingScript>.Instance.MaxWidth = 1024;

		Singleton<EmailSnaps>.Instance.TakeSnaps(delegate {
			
			Singleton<SocialNetworkingScript>.Instance.MaxWidth = 1024;
			
			// Reset before the three uploads. Each WaitForUploadingImage increments it
			// synchronously when started, because a coroutine runs up to its first yield inside
			// StartCoroutine.
			runningCoroutines = 0;
			
			// Two-column layout only when both Image1 and Image3 exist. Otherwise img1 falls back
			// to Image3 and img2 to Image4.
			bool singleView = Singleton<EmailSnaps>.Instance.Image1 == null || Singleton<EmailSnaps>.Instance.Image3 == null;
			
			Texture2D img1 = Singleton<EmailSnaps>.Instance.Image1 ?? Singleton<EmailSnaps>.Instance.Image3;
			Texture2D img2 = Singleton<EmailSnaps>.Instance.Image2 ?? Singleton<EmailSnaps>.Instance.Image4;
			
			// Frees any previous composite before a new one is allocated.
			UnityEngine.Object.DestroyImmediate(m_CombinedImage);
			m_CombinedImage = null;
			
			// Two rows by one or two columns of snapshot-sized tiles. For example, 512x384
			// snapshots in two-view give a 1024x768 texture.
			m_CombinedImage = new Texture2D(img1.width * (singleView ? 1 : 2), img1.height * 2, img1.format, false, true);
			m_CombinedImage.name = "Screenshot";
			
			// img1 fills the bottom-left tile and img2 the tile above it. The offsets assume every
			// snapshot has the same size.
			m_CombinedImage.SetPixels(0, 0, img1.width, img1.height, img1.GetPixels());
			
			// Serializing the image before destroying it
			byte[] interiors = img1.EncodeToPNG();
			
			UnityEngine.Object.DestroyImmediate(img1);
			Resources.UnloadUnusedAssets();
			
			m_CombinedImage.SetPixels(0, img2.height, img2.width, img2.height, img2.GetPixels());
			byte[] exteriors = img2.EncodeToPNG();
			UnityEngine.Object.DestroyImmediate(img2);
			Resources.UnloadUnusedAssets();
			
			if(!singleView)
			{
				// In two-view, Image3 goes bottom-right and Image4 top-right, offset by their own
				// width and height.
				m_CombinedImage.SetPixels(Singleton<EmailSnaps>.Instance.Image3.width, 0, Singleton<EmailSnaps>.Instance.Image3.width, Singleton<EmailSnaps>.Instance.Image3.height, Singleton<EmailSnaps>.Instance.Image3.GetPixels());
				UnityEngine.Object.DestroyImmediate(Singleton<EmailSnaps>.Instance.Image3);
				Resources.UnloadUnusedAssets();
				
				m_CombinedImage.SetPixels(Singleton<EmailSnaps>.Instance.Image4.width, Singleton<EmailSnaps>.Instance.Image4.height, Singleton<EmailSnaps>.Instance.Image4.width, Singleton<EmailSnaps>.Instance.Image4.height, Singleton<EmailSnaps>.Instance.Image4.GetPixels());
				UnityEngine.Object.DestroyImmediate(Singleton<EmailSnaps>.Instance.Image4);
				Resources.UnloadUnusedAssets();
			}
			
			m_CombinedImage.Apply();
			
			// Only the encoded bytes are kept. The texture is destroyed at once and memory is
			// released before the uploads start.
			byte[] combined = m_CombinedImage.EncodeToPNG();
			
			UnityEngine.Object.DestroyImmediate(m_CombinedImage);
			m_CombinedImage = null;
			
			Resources.UnloadUnusedAssets();
			GC.Collect();
			
			// Uploading the composite image
			
			string fileName = string.Format("{0}_Composite_{1}.png", m_OrderNumber, System.DateTime.Now.ToString("dd-MM-yyyy_hh-mm-ss"));
			
			form.AddField("Content-Type", "multipart/form-data");
			form.AddBinaryData("attachment", combined, "/" + fileName, "image/png");
			form.AddField("order_number", m_OrderNumber);
			form.AddField("line_item_id", lineItemID);
			form.AddField("type", "Composite");
			
			// The three uploads run at the same time. Only the last one, for the exterior, passes
			// checkout=true.
			WWW www = new WWW(url, form);
			
			StartCoroutine(WaitForUploadingImage(www));
			
			fileName = string.Format("{0}_Interiors_{1}.png", m_OrderNumber, System.DateTime.Now.ToString("dd-MM-yyyy_hh-mm-ss"));
			
			form = new WWWForm();
			form.AddField("Content-Type", "multipart/form-data");
			form.AddBinaryData("attachment", interiors, "/" + fileName, "image/png");
			form.AddField("order_number", m_OrderNumber);
			form.AddField("line_item_id", lineItemID);
			form.AddField("type", "Interior");
			
			www = new WWW(url, form);
			
			StartCoroutine(WaitForUploadingImage(www));
			
			interiors = null;
			GC.Collect();
			
			fileName = string.Format("{0}_Exteriors_{1}.png", m_OrderNumber, System.DateTime.Now.ToString("dd-MM-yyyy_hh-mm-ss"));
			
			form = new WWWForm();
			form.AddField("Content-Type", "multipart/form-data");
			form.AddBinaryData("attachment", exteriors, "/" + fileName, "image/png");
			form.AddField("order_number", m_OrderNumber);
			form.AddField("line_item_id", lineItemID);
			form.AddField("type", "Exterior");
			
			www = new WWW(url, form);
			
			StartCoroutine(WaitForUploadingImage(www, true));
			
			exteriors = null;
			
			Singleton<EmailSnaps>.Instance.ClearSnaps();			
			Resources.UnloadUnusedAssets();
			GC.Collect();

		}, true);
	}


	/// <summary>
	/// An upload with checkout set decrements its own count, then waits frame by frame until the
	/// other uploads finish before calling DoCheckout. A failed upload still decrements, and it
	/// also lifts the blocker.
	/// </summary>
	private IEnumerator WaitForUploadingImage(WWW www, bool checkout = false)
	{
		runningCoroutines++;
		yield return new WaitForEndOfFrame();
		yield return www;

		if(www.error == null)
		{
			Debug.Log("Upload image success : " + www.text);
		
			runningCoroutines--;
			if(checkout)
			{
				while(runningCoroutines > 0)
				{				
					yield return new WaitForEndOfFrame();
				}
				DoCheckout();
			}
		}
		else
		{
			Debug.Log("Failed to upload image : " + www.error);
			runningCoroutines--;
			ShowInteractionBlocker(false);
			newRoomBtnTapped = false;
		}
	}

	/// <summary>
	/// Loads the registration page using the order token and number, and shows the close button
	/// with the view. On later calls in the same order it immediately loads the cart page as well.
	/// It then clears newRoomBtnTapped so another room can be started.
	/// </summary>
	public void DoCheckout()
	{
		string url = API_HOST_NAME + "/webcheckout/registration_page?order_token=" + m_OrderTokenString + "&order_number=" + m_OrderNumber;
		Debug.Log("Web checkout URL : " + API_HOST_NAME + "/webcheckout/registration_page?order_number=" + m_OrderNumber);

		ShowCloseBtn(true);

		_webView.Load (url);
		_webView.Show (false, UniWebViewTransitionEdge.None, 0.4f, null);
		
		if(firstTime)
		{
			firstTime = false;
		}
		else
		{
			LoadCartPage();
		}

		newRoomBtnTapped = false;
	}

	void LoadCartPage()
	{
		Debug.Log("Loading cart page");
		_webView.Load(CART_URL);
	}
	
	/// <summary>
	/// Loading an empty string clears the page for the next checkout. Turning the blocker off also
	/// hides the close button.
	/// </summary>
	public void HideUniWebView()
	{
		Debug.Log("Closing uni web view");
		if(_webView)
		{
			_webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
			_webView.Load(string.Empty);
		}

		CheckoutInProgress = false;

		ShowInteractionBlocker(false);
	}

	/// <summary>
	/// Hiding the blocker also hides the close button, but showing it leaves the close button
	/// alone, so DoCheckout shows that separately.
	/// </summary>
	void ShowInteractionBlocker(bool show)
	{
		m_InteractionBlocker.SetActive(show);

		if(!show) ShowCloseBtn(false);
	}

	void ShowCloseBtn(bool show)
	{
		m_WebviewCloseBtn.SetActive(show);
	}

	/// <summary>
	/// Clears the web view's cache and cookies, forgets the current order number and token, resets
	/// the room count to 1, and starts a fresh order payload.
	/// </summary>
	public void ClearCookies()
	{
		_webView.CleanCache();
		_webView.CleanCookie(null);

		m_OrderNumber = string.Empty;
		m_OrderTokenString = string.Empty;

		ResetRoomNumber();

		orderInfo = new OrderInfo();
	}

	int roomNumber = 1;


	/// <summary>
	/// After a checkout the flag is false, so one tap moves roomNumber from 1 to 2 and the label to
	/// "Room 2". Further taps before the next submit only show the message.
	/// </summary>
	public void NewRoomButtonTapped()
	{
		if(!newRoomBtnTapped)
		{
			newRoomBtnTapped = true;
			roomNumber++;
			GUIManager.Instance.UpdateNewRoomLabel();
		}
		else
		{
			DlgManager.Instance.ShowMessage("Info", "Hit submit to start configuring a new room.");
		}
	}

	/// <summary>
	/// Sets the flag, so a new room cannot be started until the next checkout.
	/// </summary>
	void ResetRoomNumber()
	{
		newRoomBtnTapped = true;
		roomNumber = 1;
		GUIManager.Instance.UpdateNewRoomLabel();
	}

}
