/*
 * Wraps the native store billing services behind request objects that game code starts and then
 * yields on. PurchaseRequest and RefreshRequest start static coroutines on a lazily created,
 * persistent receiver GameObject. Those coroutines call the native side: on Android a Java class
 * runs on the UI thread, and on iOS the _ functions are called. They then poll responseStatus once
 * per frame. The native side replies by string to the receiver's public callback methods, which
 * parse "|"-separated fields, update the static inventories and set responseStatus on
 * currentRefreshRequest or currentPurchaseRequest. A refresh must succeed before Purchase or
 * Consume is accepted, and only one refresh and one purchase-or-consume can be in flight at a
 * time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class IAPService : MonoBehaviour
{
	/// <summary>
	/// Name of the GameObject the instance getter creates. ConnectWithIds also passes it to the
	/// native side as the receiver for callbacks.
	/// </summary>
	private const string BILLING_RECEIVER_NAME = "BILLINGRECEIVER";

	/// <summary>
	/// Callbacks split on the first character of this string only.
	/// </summary>
	public const string DATA_SPLITTER = "|";
	public const string DATA_EOF = "endofline";
	
	private static AndroidJavaObject mMainAct;
		
	/// <summary>
	/// Each coroutine sets Waiting before a native call. A callback then moves the status to
	/// Succeed or Error, and the wait loop ends.
	/// </summary>
	public enum ResponseStatus
	{
		Waiting,
		Succeed,
		Error
	}

	/// <summary>
	/// Used both for a new purchase and for the owned purchases a refresh reports. Consume accepts
	/// only a request that is done, succeeded and has no error.
	/// </summary>
	public class PurchaseRequest
	{
		public ResponseStatus responseStatus = ResponseStatus.Waiting;

		public bool canceled = false;
		public bool isSucceeded = false;
		public bool isDone = false;
		public string error = null;
		public IAPErrorCode errorCode = IAPErrorCode.Unknown; // android impl.
		/// <summary>
		/// Holds the purchase JSON on Android or the receipt on iOS. signature is filled only on
		/// Android.
		/// </summary>
		public string original = null;
		public string signature = null;

		public string SKU = null;
		public string price = null;
		public string devPayLoad = null;
		
		public PurchaseRequest(string product_id, string payLoad)
		{
			SKU = product_id;
			devPayLoad = payLoad;
		}
		
		/// <summary>
		/// In the editor this fails at once and returns null, so a caller yielding on it resumes on
		/// the next frame.
		/// </summary>
		public Coroutine Purchase()
		{
			if (!Application.isEditor)
				return instance.StartCoroutine(IAPService._Purchase(this));
			isSucceeded = false;
			isDone = true;
			error = "Not available in editor";
			return null;
		}
		
		public Coroutine Consume()
		{
			if (!Application.isEditor)
				return instance.StartCoroutine(IAPService._Consume(this));
			isSucceeded = false;
			isDone = true;
			error = "Not available in editor";
			return null;
		}
	}
	
	public class RefreshRequest
	{
		public ResponseStatus responseStatus = ResponseStatus.Waiting;
		
		public bool isSucceeded = false;
		public bool isDone = false;
		public string error = null;
		public IAPErrorCode errorCode = IAPErrorCode.Unknown;
		
		/// <summary>
		/// Filled by _RefreshStore from the current platform's inventory once the refresh succeeds.
		/// </summary>
		public List<PurchaseRequest> purchases = new List<PurchaseRequest>();
		
		public RefreshRequest()
		{}

		public Coroutine Refresh()
		{
			if (!Application.isEditor)
				return instance.StartCoroutine(IAPService._RefreshStore(this));
			isSucceeded = false;
			isDone = true;
			error = "Not available in editor";
			errorCode = IAPErrorCode.NotAvailableInEditor;
			return null;
		}
	}

	static AndroidInventory androidInventory = new AndroidInventory();
	static IOSInventory iosInventory = new IOSInventory();
	/// <summary>
	/// Set once the store connects, and cleared by OnAccountChangedCallback so that the next
	/// refresh connects again.
	/// </summary>
	static bool hasInit = false;
	/// <summary>
	/// Starts true. A successful refresh clears it. A non-cancel purchase failure, a consume
	/// failure or an account change sets it again, and while it is set Purchase and Consume are
	/// refused.
	/// </summary>
	static bool shouldRefresh = true;
	/// <summary>
	/// Set by the purchase-failure callbacks and read and cleared by the error branch of _Purchase.
	/// </summary>
	static bool purchaseUserCanceled = false;
	public static bool ShouldRefresh { get { return shouldRefresh || !hasInit; } }
	
	static eMarketType marketType;
	
	static RefreshRequest currentRefreshRequest = null;
	/// <summary>
	/// Purchase and consume share this slot, so they exclude each other. The purchase and consume
	/// callbacks report to whichever request holds it.
	/// </summary>
	static PurchaseRequest currentPurchaseRequest = null;
	/// <summary>
	/// Must be filled through AddProduct before the first refresh, because only the first connect
	/// sends it to the store.
	/// </summary>
	static List<string> SKU_List = new List<string>();
	static IAPService _instance;

    /// <summary>
    /// Set in upper case by onStoreCountryReceived.
    /// </summary>
    public static string iOSStoreCountry = String.Empty;

	/// <summary>
	/// The first access reads the market type and creates the receiver object. Awake then keeps it
	/// alive across scene loads.
	/// </summary>
	static IAPService instance 
	{
		get	
		{
			if (_instance == null) 
			{
				marketType = NetworkMgr.GetMarketType();

				var go = new GameObject(BILLING_RECEIVER_NAME);
				_instance = go.AddComponent<IAPService>();
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// Destroys only the receiver. The inventories, the flags and the current requests are static
	/// and keep their values, and the next access to instance creates a new receiver.
	/// </summary>
	public static void ResetIAPService()
	{
		if (_instance != null)
		{
			Destroy(instance.gameObject);
			_instance = null;
		}
	}

	void Awake() 
	{
		DontDestroyOnLoad(gameObject);
	}

	// Required to connect with playstore/app store
	public static void AddProduct(string SKU)
	{
		if (!SKU_List.Contains(SKU))
		{
			SKU_List.Add(SKU);
		}
	}

	public static int GetSKUCount()
	{
		return SKU_List.Count;
	}
	
	/// <summary>
	/// Rejects a second concurrent refresh. On the first run it connects with SKU_List and waits
	/// for the setup or store-data callback. On Android it then queries the store again while
	/// shouldRefresh is set. Finally it copies the inventory purchases into the request.
	/// </summary>
	static IEnumerator _RefreshStore(RefreshRequest request)
	{
		if (currentRefreshRequest != null)
		{
			request.isDone = true;
			request.isSucceeded = false;
			request.error = "IAP service is busy";
			request.errorCode = IAPErrorCode.ServiceBusy;
			yield break;
		}
		currentRefreshRequest = request;

		// After OnAccountChangedCallback this branch runs again, reconnecting with the current
		// SKU_List.
		if (!hasInit)
		{
			if (ConnectWithIds(SKU_List))
			{
				request.responseStatus = ResponseStatus.Waiting;
				while (request.responseStatus == ResponseStatus.Waiting)
					yield return null;
				
				if (request.responseStatus == ResponseStatus.Succeed)
				{
					DBG.Log("Load store succeeded");
					hasInit = true;
				}
				else
				{
					request.isDone = true;
					request.isSucceeded = false;
					request.error = "Can not initialize store";
					request.errorCode = IAPErrorCode.CantInitStore;
					currentRefreshRequest = null;
					yield break;
				}
			}
			else 
			{
				// ConnectWithIds returns false only on Android when the market is not PlayStore.
				// In that case init is marked done without any store connection.
				hasInit = true;
			}
		}

		// OnQueryInventoryFinishedCallBack ends this wait. The inventory contents come through
		// OnPurchasesRecive and OnProducttDetailsRecive.
		if (Application.platform == RuntimePlatform.Android && shouldRefresh)
		{
			request.responseStatus = ResponseStatus.Waiting;
			retrieveProducDetails();	
			while (request.responseStatus == ResponseStatus.Waiting)
				yield return null;

			if (request.responseStatus == ResponseStatus.Error)
			{
				request.isDone = true;
				request.isSucceeded = false;
				request.error = "Refresh faild";
				request.errorCode = IAPErrorCode.CantRefresh;
				currentRefreshRequest = null;
				yield break;
			}
			DBG.Log("RefreshDone");
		}
		// Cleared on every platform that gets here. On iOS the product list came in during the
		// connect step.
		shouldRefresh = false;
		if (Application.platform == RuntimePlatform.Android)
		{
			// Each owned purchase becomes a completed, succeeded request, so it can be passed
			// straight to Consume. price stays null when its SKU is missing from the product list.
			foreach(var item in  androidInventory.purchases)
			{
				var p = new PurchaseRequest(item.SKU, item.developerPayload);
				p.isDone = true;
				p.isSucceeded = true;
				p.original = item.jsonStr;
				p.signature = item.signature;
				var productFound = androidInventory.products.Find(obj=>{return obj.SKU == item.SKU;});
				if (productFound != null)
					p.price = productFound.price;
				request.purchases.Add(p);
			}
		}
		else
		{			
			foreach(var item in  iosInventory.purchases)
			{
				var p = new PurchaseRequest(item.id, item.payload);
				p.isDone = true;
				p.isSucceeded = true;
				p.original = item.receipt;
				var productFound = iosInventory.products.Find(obj=>{return obj.id == item.id;});
				if (productFound != null)
					p.price = productFound.localizedPrice;
				request.purchases.Add(p);
			}
		}
		request.isDone = true;
		request.isSucceeded = true;
		request.errorCode = IAPErrorCode.Ok;
		currentRefreshRequest = null;
	}
	
	/// <summary>
	/// First checks init, then looks up the product, which sets price, then checks the busy slot. A
	/// busy rejection therefore still fills price.
	/// </summary>
	static IEnumerator _Purchase(PurchaseRequest request)
	{
		bool isAndroid = (Application.platform == RuntimePlatform.Android);
		
		if (!hasInit || shouldRefresh)
		{
			request.isSucceeded = false;
			request.isDone = true;
			request.error = "Refresh First";
			request.errorCode = IAPErrorCode.NotRefresh;
			yield break;
		}
		
		if (isAndroid)
		{
			GoogleProductTemplate productToBuy = androidInventory.products.Find(obj=>{return obj.SKU == request.SKU;});
			if (productToBuy == null)
			{
				request.isSucceeded = false;
				request.isDone = true;
				request.error = "Unavailable Product";
				request.errorCode = IAPErrorCode.NotExistProduct;
				yield break;
			}
			
			request.price = productToBuy.price;
		}
		else
		{
			IOSProductTemplate productToBuy = iosInventory.products.Find(obj=>{return obj.id == request.SKU;});
			if (productToBuy == null)
			{
				request.isSucceeded = false;
				request.isDone = true;
				request.error = "Unavailable Product";
				request.errorCode = IAPErrorCode.NotExistProduct;
				yield break;
			}
			
			request.price = productToBuy.localizedPrice;
		}
		
		if (currentPurchaseRequest != null)
		{	
			request.isDone = true;
			request.isSucceeded = false;
			request.error = "IAP service is busy";
			request.errorCode = IAPErrorCode.ServiceBusy;
			yield break;
		}
		currentPurchaseRequest = request;
		request.responseStatus = ResponseStatus.Waiting;
		
		// On iOS the SKU is consumed first and the code waits for onConsumeFinished. That result
		// is ignored, and the status is reset to Waiting before buying.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			consume(request.SKU);
			while (request.responseStatus == ResponseStatus.Waiting)
				yield return null;
			request.responseStatus = ResponseStatus.Waiting;
		}
		

		// OnPurchaseFinishedCallback on Android, or onProductBought or onTransactionFailed on iOS,
		// ends this wait.
		purchase(request.SKU,request.devPayLoad);
		while (request.responseStatus == ResponseStatus.Waiting)
			yield return null;

		if (request.responseStatus == ResponseStatus.Error)
		{
			request.isDone = true;
			request.isSucceeded = false;
			request.error = "Purchase Faild";

			// A cancel does not force a refresh. Any other failure sets shouldRefresh, so the next
			// Purchase or Consume first needs a Refresh.
			if (purchaseUserCanceled)
			{
                request.canceled = true;
				purchaseUserCanceled = false;
				request.errorCode = IAPErrorCode.UserCancel;
			}
			else 
			{
				shouldRefresh = true;
				request.errorCode = IAPErrorCode.PurchaseFail;
			}
			currentPurchaseRequest = null;
			yield break;
		}
		
		request.isDone = true;
		request.isSucceeded = true;
		request.errorCode = IAPErrorCode.Ok;
		currentPurchaseRequest = null;
	}

	/// <summary>
	/// Consumes a purchase that has already succeeded, such as one from a refresh, where isDone and
	/// isSucceeded are true and error is null. A failed Purchase request is rejected here, and it
	/// keeps its earlier errorCode unless that is Unknown.
	/// </summary>
	static IEnumerator _Consume(PurchaseRequest request)
	{
		if (!hasInit || shouldRefresh)
		{
			request.isSucceeded = false;
			request.isDone = true;
			request.error = "Refresh First";
			request.errorCode = IAPErrorCode.NotRefresh;
			yield break;
		}
		
		if (request.canceled || !request.isSucceeded || !request.isDone || !string.IsNullOrEmpty(request.error))
		{
			request.isSucceeded = false;
			request.isDone = true;
			request.error = "Invalid purchase";
			if (request.errorCode == IAPErrorCode.Unknown)
				request.errorCode = IAPErrorCode.CantConsumeWithError;
			yield break;
		}
		
		// Clears the flags so that a caller polling isDone sees the consume as in progress.
		request.isDone = false;
		request.isSucceeded = false;
		request.error = null;
		
		if (currentPurchaseRequest != null)
		{	
			request.isDone = true;
			request.isSucceeded = false;
			request.error = "IAP service is busy";
			request.errorCode = IAPErrorCode.ServiceBusy;
			yield break;
		}
		currentPurchaseRequest = request;
		request.responseStatus = ResponseStatus.Waiting;
		
		consume(request.SKU);
		while (request.responseStatus == ResponseStatus.Waiting)
		yield return null;
		
		if (request.responseStatus == ResponseStatus.Error)
		{
			request.isDone = true;
			request.isSucceeded = false;
			request.error = "Consume Faild";
			request.errorCode = IAPErrorCode.ConsumeFail;
			shouldRefresh = true;
			currentPurchaseRequest = null;
			yield break;
		}
		
		request.isDone = true;
		request.isSucceeded = true;
		request.errorCode = IAPErrorCode.Ok;
		currentPurchaseRequest = null;
	}

	/// <summary>
	/// Sends the SKUs as one comma-joined string, so ["a","b"] becomes "a,b". On a platform that is
	/// neither Android nor iPhone nothing is called and the result is true.
	/// </summary>
	static bool ConnectWithIds(IEnumerable<string> ids)
	{
		string str = String.Join(",", ids.ToArray());
		if (Application.platform == RuntimePlatform.Android)
		{
			if (NetworkMgr.GetMarketType() == eMarketType.PlayStore)
				CallBillingStaticFunction("Billing_Connect", new object[]{str, String.Empty, BILLING_RECEIVER_NAME});
			else
				return false;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_loadStore(str, BILLING_RECEIVER_NAME);
		}

		return true;
	}

	/// <summary>
	/// Does nothing outside Android. Its answer arrives through OnQueryInventoryFinishedCallBack.
	/// </summary>
	public static void retrieveProducDetails()
	{
		if (Application.platform == RuntimePlatform.Android)
			CallBillingStaticFunction("Billing_RetrieveProducDetails");
	}
	
	public static void consume(string SKU)
	{
		if (Application.platform == RuntimePlatform.Android)
			CallBillingStaticFunction("Billing_Consume", SKU);
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			_consumePurchase(SKU);
	}

	public static void purchase(string SKU, string developerPayload = "")
	{
		if (Application.platform == RuntimePlatform.Android)
			CallBillingStaticFunction("Billing_Purchase", SKU, developerPayload);
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			_buyProduct(SKU, developerPayload);
	}
		

    /// <summary>
    /// Schedules a static call on the Java UI thread and returns before it runs, so results come
    /// back only through the callbacks. Exceptions from the lookup are logged and not rethrown.
    /// </summary>
    private static void CallBillingStaticFunction(string methodName, params object[] args)
    {
		try 
		{
			DBG.Log("calling : " + methodName);
			AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass bridge = new AndroidJavaClass("com.android.billing.core.BillingManager");
			
			activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			                                                       {
				bridge.CallStatic(methodName, args);
			}));
		} 
		catch (Exception ex) 
		{
			DBG.Log("Damn Exception!!");
			DBG.LogWarning(ex.Message);
		}
    }

// 1. 결제관련 초기화
	public void OnAccountChangedCallback(string trash)	//새로운 계정이 생길때 호출된다. 이값을 받아 새로고침을 해준다.
	{
		hasInit = false;
		shouldRefresh = true;
	}
// 2. 아이템 구입 요청
	public void OnPurchaseFinishedCallback(string data)
	{
		// Expected layout is status|message, then sku|package|payload|orderId|json|signature.
		// Those six fields are read only when status is 0.
		DBG.Log("OnPurchaseFinishedCallback : " + data);

		String[] arrStr = data.Split(DATA_SPLITTER[0]);
		int status = System.Convert.ToInt32(arrStr[0]);
		GooglePurchaseTemplate purchase = null;
		if (status == 0)
		{
			purchase = new GooglePurchaseTemplate();
			purchase.SKU = arrStr[2];
			purchase.packageName = arrStr[3];
			purchase.developerPayload = arrStr[4];
			purchase.orderId = arrStr[5];
			purchase.jsonStr = arrStr[6];
			purchase.signature = arrStr[7];
			androidInventory.addPurchase(purchase);
		}
		else if (status == -1005)
			purchaseUserCanceled = true;
		
		BillingResult result = new BillingResult(status, arrStr[1], purchase);
		if (currentPurchaseRequest != null)
		{
			currentPurchaseRequest.responseStatus = result.isSuccess ? ResponseStatus.Succeed : ResponseStatus.Error;
			if (purchase != null)
			{
				currentPurchaseRequest.original = purchase.jsonStr;
				currentPurchaseRequest.signature = purchase.signature;
			}
		}
	}
// 3. 아이템 소모
	public void OnConsumeFinishedCallBack(string data)
	{
		// Same layout as the purchase callback. A success removes the purchase from
		// androidInventory and is reported to the request in the purchase slot.
		DBG.Log("OnConsumeFinishedCallBack : " + data);

		String[] arrStr = data.Split(DATA_SPLITTER[0]);
		int status = System.Convert.ToInt32(arrStr[0]);
		GooglePurchaseTemplate purchase = null;
		if (status == 0)
		{
			purchase = new GooglePurchaseTemplate();
			purchase.SKU = arrStr[2];
			purchase.packageName = arrStr[3];
			purchase.developerPayload = arrStr[4];
			purchase.orderId = arrStr[5];
			purchase.jsonStr = arrStr[6];
			purchase.signature = arrStr[7];
			androidInventory.removePurchase(purchase);
		}

		BillingResult result = new BillingResult(status, arrStr[1], purchase);
		if (currentPurchaseRequest != null)
			currentPurchaseRequest.responseStatus = result.isSuccess ? ResponseStatus.Succeed : ResponseStatus.Error;
	}
// 4. 새로고침(초기화 or 아이템 구매후 OnPurchaseFinishedCallback 호출후 - IAPService.retrieveProducDetails() 호출)
	public void OnBillingSetupFinishedCallback(string data)
	{
		// Reads status|message and ends the connect wait of the first refresh.
		DBG.Log("OnBillingSetupFinishedCallback : " + data);

		String[] arrStr = data.Split(DATA_SPLITTER[0]);
		int status = System.Convert.ToInt32(arrStr[0]);
		BillingResult result = new BillingResult(status, arrStr[1]);
		if (currentRefreshRequest != null)
			currentRefreshRequest.responseStatus = result.isSuccess ? ResponseStatus.Succeed : ResponseStatus.Error;
	}
//5. 구매정보를 받아옴
	public void OnQueryInventoryFinishedCallBack(string data)
	{
		// Reads status|message and ends the wait for the Android product query.
		DBG.Log("OnQueryInventoryFinishedCallBack : " + data);

		String[] arrStr = data.Split(DATA_SPLITTER[0]);
		int status = System.Convert.ToInt32(arrStr[0]);
		BillingResult result = new BillingResult(status, arrStr[1]);
		if (currentRefreshRequest != null)
			currentRefreshRequest.responseStatus = result.isSuccess ? ResponseStatus.Succeed : ResponseStatus.Error;
	}
//6. 구입상품구매정보를 받아옴
	public void OnPurchasesRecive(string data)
	{
		// Expects six fields per purchase, so a field count that is a multiple of six is required.
		// For example, 12 fields yield two purchases, and they replace the whole list. Empty data
		// leaves the old list in place.
		DBG.Log("OnPurchasesRecive : " + data);

		if (data.Equals(String.Empty))
		{
			DBG.Log("InAppPurchaseManager, no purchases avaiable");
		}
		else
		{
			String[] arrStr = data.Split(DATA_SPLITTER[0]);
			androidInventory.purchases.Clear();
			for (int i = 0 ; i < arrStr.Length; i+=6)
			{
				GooglePurchaseTemplate purchase = new GooglePurchaseTemplate();
				purchase.SKU = arrStr[i];
				purchase.packageName = arrStr[i+1];
				purchase.developerPayload = arrStr[i+2];
				purchase.orderId = arrStr[i+3];
				purchase.jsonStr = arrStr[i+4];
				purchase.signature = arrStr[i+5];
				androidInventory.addPurchase(purchase);
			}
			DBG.Log("InAppPurchaseManager, tottal purchases loaded: " + androidInventory.purchases.Count);
		}
	}
//7. 구입제품 디테일 정보를 받아옴
	public void OnProducttDetailsRecive(string data)
	{
		// Six fields per product, in the order sku, price, title, description, a raw number and
		// currency. priceNumber is the raw number times 0.000001, so "1990000" gives 1.99. Empty
		// data keeps the old products.
		DBG.Log("OnProducttDetailsRecive : " + data);

		if (data.Equals(String.Empty))
		{
			DBG.Log("InAppPurchaseManager, no products avaiable");
		}
		else
		{
			String[] arrStr = data.Split(DATA_SPLITTER[0]);
			androidInventory.products.Clear();
			for (int i = 0 ; i < arrStr.Length; i+=6)
			{
				GoogleProductTemplate product = new GoogleProductTemplate();
				product.SKU = arrStr[i];
				product.price = arrStr[i+1];
				product.title = arrStr[i+2];
				product.description = arrStr[i+3];
				product.priceNumber = float.Parse(arrStr[i+4]) * 0.000001f;
				product.currencyCode = arrStr[i+5];
				androidInventory.addProduct(product);
			}
			DBG.Log("InAppPurchaseManager, total products loaded: " + androidInventory.products.Count);
		}
	}

	public void onStoreCountryReceived(string data)
	{
        iOSStoreCountry = data.ToUpper();
	}

	/// <summary>
	/// Empty data fails the pending refresh. Otherwise six fields per product, in the order id,
	/// title, description, localizedPrice, price and currency, replace the product list.
	/// priceNumber is parsed from price with no scaling.
	/// </summary>
	public void onStoreDataRecived(string data)
	{
		if (data.Equals(String.Empty))
		{
			DBG.Log("InAppPurchaseManager, no products avaiable: " + iosInventory.products.Count);
            if (currentRefreshRequest != null)
                currentRefreshRequest.responseStatus = ResponseStatus.Error;
		}
		else
		{
			String[] arrStr = data.Split(DATA_SPLITTER[0]);
			iosInventory.ClearProducts();
			for (int i = 0 ; i < arrStr.Length; i+=6)
			{
				IOSProductTemplate product = new IOSProductTemplate();
				product.id = arrStr[i];
				product.title = arrStr[i+1];
				product.description = arrStr[i+2];
				product.localizedPrice = arrStr[i+3];
				product.price = arrStr[i+4];
				product.currencyCode = arrStr[i+5];
                product.priceNumber = float.Parse(product.price);
				iosInventory.addProduct(product);
			}

            if (currentRefreshRequest != null)
                currentRefreshRequest.responseStatus = ResponseStatus.Succeed;
			DBG.Log("InAppPurchaseManager, total products loaded: " + iosInventory.products.Count);
		}
	}

	/// <summary>
	/// Reads id|receipt|payload. The purchase is always stored, but it completes the request only
	/// when its id matches the SKU in the purchase slot.
	/// </summary>
	public void onProductBought(string array)
	{
		String[] arrStr = array.Split(DATA_SPLITTER[0]);

		IOSPurchaseTemplate purchase = new IOSPurchaseTemplate();
		purchase.id = arrStr[0];
		purchase.receipt = arrStr[1];
		purchase.payload = arrStr[2];
		iosInventory.addPurchase(purchase);

		if (currentPurchaseRequest != null)
		{
			if (currentPurchaseRequest.SKU == purchase.id)
			{
				currentPurchaseRequest.original = purchase.receipt;
				currentPurchaseRequest.responseStatus = ResponseStatus.Succeed;
			}
		}
	}

	/// <summary>
	/// A first field of "0" means success. Removal matches by id only, which is why a bare template
	/// with just the id is enough.
	/// </summary>
	public void onConsumeFinished(string array)
	{
		String[] arrStr = array.Split(DATA_SPLITTER[0]);
		
		bool successed = (arrStr[0] == "0");
		string purchaseId = arrStr[1];
		if (successed)
		{
			IOSPurchaseTemplate purchase = new IOSPurchaseTemplate();
			purchase.id = purchaseId;
			iosInventory.removePurchase(purchase);
		}
		
		if (currentPurchaseRequest != null)
			currentPurchaseRequest.responseStatus = successed ? ResponseStatus.Succeed : ResponseStatus.Error;
	}

	/// <summary>
	/// Marks every iOS transaction failure as a cancel, so _Purchase reports UserCancel and does
	/// not set shouldRefresh.
	/// </summary>
	public void onTransactionFailed(string array)
	{
		String[] arrStr = array.Split(DATA_SPLITTER[0]);

		DBG.Log(arrStr[1]);
		purchaseUserCanceled = true;
		if (currentPurchaseRequest != null)
		{
			if (currentPurchaseRequest.SKU == arrStr[0])
			{
				currentPurchaseRequest.responseStatus = ResponseStatus.Error;
			}
		}
	}
	
	public void onVerificationResult(string array)
	{
		DBG.Log(array);
	}

	/// <summary>
	/// Shows the Android inventory only.
	/// </summary>
	public static void GUIFunc ()
	{
		if (androidInventory == null)
			GUILayout.Label("no inventory");
		else
			androidInventory.GUIFunc();
	}
	

	#region IOS
	private static void _initIOSNative(string appId){}
	
	private static void _loadStore(string ids, string receiverName){}

	private static void _restorePurchases(){}

	private static void _buyProduct(string id, string payload){ }

	private static void _consumePurchase(string productId){}

	private static void _verifyLastPurchase(string url){}
	#endregion
   
}
