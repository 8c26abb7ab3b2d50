/*
 * Wraps Unity IAP as its listener. initProduct registers the store's consumable product ids,
 * starts UnityPurchasing and yields until OnInitialized or OnInitializeFailed sets a result. Buy
 * packs the deposit id into the purchase payload and records it on DatabaseManager.
 * ProcessPurchase defers confirmation to completePurchase, which sends the Google receipt data to
 * DatabaseManager and only confirms the purchase once the server reports success. Outcomes reach
 * callers through the onPurchaseFinish event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.Purchasing;
using LitJson;

public class Purchaser : IStoreListener
{
	public enum InitializationResule
	{
		/// <summary>
		/// None and Success are negative so they stay clear of the library failure codes, which
		/// start at 0 and are cast straight into this enum.
		/// </summary>
		None = -2,
		Success = -1,
		PurchasingUnavailable = 0,
		NoProductsAvailable = 1,
		AppNotKnown = 2,
	}
	public enum PurchaseResult
	{
		/// <summary>
		/// Values from 0 upward line up with Unity's PurchaseFailureReason, so OnPurchaseFailed can
		/// cast the reason directly.
		/// </summary>
		None = -2,
		Success = -1,
		PurchasingUnavailable = 0,
		ExistingPurchasePending = 1,
		ProductUnavailable = 2,
		SignatureInvalid = 3,
		UserCancelled = 4,
		PaymentDeclined = 5,
		Unknown = 7,
	}

	public delegate void onPurchaseFinishDelegate(PurchaseResult result);
	public event onPurchaseFinishDelegate onPurchaseFinish;
	DatabaseManager dbManager;

	private IStoreController m_StoreController;
	private IExtensionProvider m_StoreExtensionProvider;

	InitializationResule initializationResule = InitializationResule.None;

	private void Initialize()
	{
		dbManager = DatabaseManager.getRuntime();

		m_StoreController = null;
		m_StoreExtensionProvider = null;
		initializationResule = InitializationResule.None;

		// Products with an empty itemId are skipped; all others are registered as consumables from
		// the valid store events, the daily income events and the cash-to-soul-gem items.
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		foreach(StoreEventDynamicInfoObejct storeEventDynamicInfoObejct in dbManager.shop.validStoreEvents)
		{
			StoreEventStaticInfoObject s = dbManager.shop.storeEventData[storeEventDynamicInfoObejct.id];
			if(s.itemId != string.Empty)
			{
				Debug.LogFormat("init staticInfo.itemId:{0}",s.itemId);
				builder.AddProduct(s.itemId,ProductType.Consumable);
			}
		}

		foreach(StoreEventDynamicInfoObejct storeEventDynamicInfoObejct in dbManager.shop.dailyIncomeEvents)
		{
			StoreEventStaticInfoObject s = dbManager.shop.storeEventData[storeEventDynamicInfoObejct.id];
			if(s.itemId != string.Empty)
			{
				Debug.LogFormat("init staticInfo.itemId:{0}",s.itemId);
				builder.AddProduct(s.itemId,ProductType.Consumable);
			}
		}

		foreach(CashItemInfoObject obj in dbManager.shop.cashToSoulGemItemList)
		{
			if(obj.itemId != string.Empty)
			{
				Debug.LogFormat("cashToSoulGemItemList.itemId:{0}",obj.itemId);
				builder.AddProduct(obj.itemId,ProductType.Consumable);
			}
		}

		UnityPurchasing.Initialize (this, builder);
	}

	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public IEnumerator initProduct()
	{
		Initialize();
		// Initialization completes through a callback, so the coroutine polls each frame until
		// either callback replaces None.
		while(initializationResule == InitializationResule.None)
		{
			yield return null;
		}
	}

	public void Buy(int depositId,string productId)
	{
		if (IsInitialized())
		{
			// For example, Buy(5, "gem_pack") sends {"productId":"gem_pack","depositId":5} as the
			// payload; completePurchase later reads depositId back from the receipt's
			// developerPayload.
			Dictionary<string,object> receiptPayload = new Dictionary<string,object>();
			receiptPayload["productId"] = productId;
			receiptPayload["depositId"] = depositId;

			string payload = JsonMapper.ToJson(receiptPayload);
			Product product = m_StoreController.products.WithID(productId);
			if(product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

				m_StoreController.InitiatePurchase(product,payload);
				// The pending deposit id is saved before the purchase finishes; completePurchase
				// resets it to -1 after a successful server check.
				dbManager.currentDepositId = depositId;
				dbManager.updateMemberData();
			}
			else
			{
				onPurchaseFinish(PurchaseResult.ProductUnavailable);
			}
		}
		else
		{
			onPurchaseFinish(PurchaseResult.PurchasingUnavailable);
		}
	}

	public Product getProduct(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			return product;
		}
		return null;
	}

	public string getLocalePriceString(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);
			if(product == null)
			{
				return string.Empty;
			}
			// Produces the ISO currency code and the localized price, for example "USD 4.99"; it
			// returns empty when the store is not ready or the id is unknown.
			return product.metadata.isoCurrencyCode + " " + product.metadata.localizedPrice.ToString();
		}
		return string.Empty ;
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		initializationResule = InitializationResule.Success;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		initializationResule = (InitializationResule)error;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		Debug.Log("ProcessPurchase id: " + args.purchasedProduct.definition.id);
		Debug.Log("ProcessPurchase storeSpecificId:  " + args.purchasedProduct.definition.storeSpecificId);
		Debug.Log("ProcessPurchase receipt: " + args.purchasedProduct.receipt);

		EmptyGameObject.Instance.StartCoroutine(completePurchase(args.purchasedProduct));
		// Returning Pending leaves the transaction unconfirmed until completePurchase calls
		// ConfirmPendingPurchase after the server check.
		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		if(onPurchaseFinish != null) onPurchaseFinish((PurchaseResult)failureReason);
	}

	public IEnumerator completePurchase(Product product)
	{
		bool isSuccess = false;
		string productId = product.definition.storeSpecificId;
		string transactionID = product.transactionID;
		// The receipt is unwrapped in layers: Payload, then its "json" string, then the
		// purchaseToken and developerPayload, and finally depositId, which defaults to -1 when
		// missing.
		JsonData receiptData = LitJson.JsonMapper.ToObject(product.receipt);
		Debug.LogFormat("completePurchase receiptData:{0}",receiptData.ToJson());
		JsonData payload = LitJson.JsonMapper.ToObject(JsonToValue.String(receiptData,"Payload",string.Empty));
		Debug.LogFormat("completePurchase payload:{0}",payload.ToJson());
		JsonData payloadJson = LitJson.JsonMapper.ToObject(JsonToValue.String(payload,"json",string.Empty));
		Debug.LogFormat("completePurchase payloadJson:{0}",payloadJson.ToJson());
		string token = JsonToValue.String(payloadJson,"purchaseToken",string.Empty);
		string developerPayload = JsonToValue.String(payloadJson,"developerPayload",string.Empty);
		JsonData payloadData = LitJson.JsonMapper.ToObject(developerPayload);
		int depositId = JsonToValue.Int(payloadData,"depositId",-1);
		yield return EmptyGameObject.Instance.StartCoroutine(
			dbManager.purchaseGoogleProducts(productId,token,transactionID,depositId,
				(bool r)=>
				{
					isSuccess = r;
					return;
				}));
		
		if(isSuccess)
		{
			m_StoreController.ConfirmPendingPurchase(product);
			dbManager.currentDepositId = -1;
			dbManager.updateMemberData();
			if(onPurchaseFinish != null)
			{
				onPurchaseFinish(PurchaseResult.Success);
			}
			else
			{
				// When no listener is attached, a locale string is loaded with the keys
				// dialogs/purchase/reissue instead of raising the event.
				yield return EmptyGameObject.Instance.StartCoroutine(dbManager.localeString("dialogs", "purchase","reissue"));
			}
		}
		else
		{
			if(onPurchaseFinish != null)
			{
				// A failed server check raises PaymentDeclined and leaves the purchase
				// unconfirmed.
				onPurchaseFinish(PurchaseResult.PaymentDeclined);
			}
		}
	}
}
