/*
 * Runs a Google Play purchase from buying to crediting the player. BuyProduct starts a purchase.
 * On success the purchase is consumed, and each consumed purchase is handed to a
 * VerifyProductRemote. A verified product id is parsed into a name and an offer index that decide
 * whether cash, coins or lives are granted. Init hooks boughtComplete and boughtFail to
 * statusSuccess and statusFail. statusFail destroys the component, and statusSuccess does so once
 * the pending consume list is empty.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ManagePayments : BaseBehaviour
{
	public Action<string> boughtComplete;
	public Action<string> boughtFail;

	private EventManager _eventManager;
	private UserModel _userModel;
	private StoreConfigData _storeData;
	/// <summary>
	/// Product ids consumed but not yet credited. statusSuccess removes ids and destroys the
	/// component when the list empties.
	/// </summary>
	private List<string> _consumeList = new List<string>();

	protected override void Init()
	{
		_eventManager = _mainObject.GetComponent<EventManager>();
		_userModel = (_mainController as BubbleAgeManager).GetModel("User") as UserModel;
		_storeData = ((_mainController as BubbleAgeManager).GetModel("Config") as ConfigModel).storeConfig;

		// Events
		boughtComplete += statusSuccess;
		boughtFail += statusFail;
	}
	
	protected override void Clean()
	{
		_eventManager = null;
		_userModel = null;
		_storeData = null;
		_consumeList.Clear();
		_consumeList = null;

		boughtComplete = null;
		boughtFail = null;
	}

	/// <summary>
	/// With the shared prefix removed, the last character is the offer index and the rest is the
	/// name. For example, a remainder of coins2 gives name coins and offer 2. Only one digit is
	/// read, so offers run 0 to 9, and a non-digit makes int.Parse throw.
	/// </summary>
	public void AddProduct(string productId)
	{
		string parts;
		string productName = null;
		int offer = -1;

		// Android
		if (BubbleConsts.ANDROID_PRODUCTS_IDS.Contains(productId))
		{
			parts = productId.Replace("com.norsalin.bubbleage.", string.Empty);
			productName = parts.Substring(0, parts.Length - 1);
			offer = int.Parse(parts.Substring(parts.Length - 1, 1));
		}
		else
		{
			boughtFail("Product mismatch");
			return;
		}

		if ("cash" == productName)
		{
			addCashProduct(offer, productId);
		}
		else if ("coins" == productName)
		{
			addCoinsProduct(offer, productId);
		}
		else if ("life" == productName)
		{
			addLivesProduct(offer, productId);
		}
		else
		{
			boughtFail("Product mismatch");
		}
	}

	public void BuyProduct(GoogleSkuInfo productInfo)
	{
		GoogleIAB.purchaseProduct(productInfo.productId);
		GoogleIABManager.purchaseSucceededEvent += buyAndroidSuccess;
		GoogleIABManager.purchaseFailedEvent += buyAndroidFail;
	}

	public void ConsumeProduct(GooglePurchase purchase)
	{
		GoogleIAB.consumeProduct(purchase.productId);
		// Recording the id lets statusSuccess tell when every consumed product has been credited.
		_consumeList.Add(purchase.productId);
		GoogleIABManager.consumePurchaseSucceededEvent += consumeSuccess;
		GoogleIABManager.consumePurchaseFailedEvent += consumeFail;
	}

	/// <summary>
	/// Adds every id to the pending list, then passes the whole pending list, including ids still
	/// waiting, to one consume call.
	/// </summary>
	public void ConsumeProducts(List<GooglePurchase> purchases)
	{
		int len = purchases.Count;

		for (int i = 0; i < len; i++)
		{
			_consumeList.Add(purchases[i].productId);
		}

		GoogleIABManager.consumePurchaseSucceededEvent -= consumeSuccess;
		GoogleIABManager.consumePurchaseFailedEvent -= consumeFail;
		GoogleIAB.consumeProducts(_consumeList.ToArray());
	}
	
	private void buyAndroidSuccess(GooglePurchase purchase)
	{
		GoogleIABManager.purchaseSucceededEvent -= buyAndroidSuccess;
		GoogleIABManager.purchaseFailedEvent -= buyAndroidFail;
		ConsumeProduct(purchase);
	}
	
	private void buyAndroidFail(string description, int response)
	{
		GoogleIABManager.purchaseSucceededEvent -= buyAndroidSuccess;
		GoogleIABManager.purchaseFailedEvent -= buyAndroidFail;
		boughtFail(description);
	}

	private void consumeSuccess(GooglePurchase purchase)
	{
		// Consume events stay subscribed while more than one id is pending, so each further
		// consume success reaches this handler too.
		if (_consumeList.Count == 1)
		{
			GoogleIABManager.consumePurchaseSucceededEvent -= consumeSuccess;
			GoogleIABManager.consumePurchaseFailedEvent -= consumeFail;
		}

		// Throw verify request
		VerifyProductRemote remote 	= _mainObject.AddComponent<VerifyProductRemote>();
		remote.orderId 				= purchase.orderId;
		remote.produtId 			= purchase.productId;
		remote.purchaseTime 		= purchase.purchaseTime.ToString();
		remote.purchasToken 		= purchase.purchaseToken;
		remote.onResponseStatus 	+= verifyStatus;
		remote.Execute();
	}
	
	private void consumeFail(string description)
	{
		GoogleIABManager.consumePurchaseSucceededEvent -= consumeSuccess;
		GoogleIABManager.consumePurchaseFailedEvent -= consumeFail;
		boughtFail(description);
	}

	private void verifyStatus(int status, string productId)
	{
		// Only status 1 credits the product. Any other status reports a failure.
		if (status == 1)
		{	
			AddProduct(productId);
		}
		else 
		{
			boughtFail("Verification of product fails");
		}
	}
	
	private void addCashProduct(int offer, string productId)
	{
		// An offer outside the store's cash list adds nothing, yet boughtComplete still fires, so
		// the id still leaves the pending list. With three cash entries, only offers 0 to 2 credit
		// cash.
		if (-1 < offer && offer < _storeData.Cash.Count)
		{
			int amount = int.Parse(_storeData.Cash[offer].value);
			_userModel.Cash += amount;
			_eventManager.DispatchEvent(new CashEvent(amount));
		}

		boughtComplete(productId);
	}
	
	private void addCoinsProduct(int offer, string productId)
	{
		if (-1 < offer && offer < _storeData.Coins.Count)
		{
			int amount = int.Parse(_storeData.Coins[offer].value);
			_userModel.Coins += amount;
			_eventManager.DispatchEvent(new CoinsEvent(amount));
		}

		boughtComplete(productId);
	}
	
	private void addLivesProduct(int offer, string productId)
	{
		// The offer index is not used here. boughtComplete fires only if the GetLivesRemote task
		// completes.
		GetLivesRemote remote = _mainObject.AddComponent<GetLivesRemote>();
		remote.complete += delegate(ITask task)
		{
			_eventManager.DispatchEvent(new LifeEvent());
			boughtComplete(productId);
		};
		remote.Execute();
	}

	private void statusSuccess(string productId)
	{
		Debug.Log("PAYMENTS - Manage complete: " + productId);

		if (_consumeList.Contains(productId))
		{
			_consumeList.Remove(productId);
		}

		if (_consumeList.Count == 0)
		{
			Destroy(this);
		}
	}

	private void statusFail(string description)
	{
		Debug.Log("PAYMENTS - Manage fail: " + description);
		Destroy(this);
	}
}
