/*
 * Sets up Google Play billing and loads store product details into the shared config model. Init
 * caches the config model and copies the Android product id list into an array. Execute starts
 * billing, subscribes to the supported and not-supported events, and reports completion at once,
 * without waiting for either event. When billing is supported, the code records the flag, turns on
 * signature auto-verification and queries inventory for the cached ids, and the success handler
 * copies each returned product into the config model's price dictionary.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class CheckPayments : BaseBehaviour, ITask
{
	public event OnTaskDelegate fail;
	public event OnTaskDelegate complete;

	private ConfigModel _configModel;
	/// <summary>
	/// Ids passed to the inventory query, copied into an array from the Android id list in Init.
	/// </summary>
	private string[] _productIds;

	protected override void Init()
	{
		_configModel = (_mainController as BubbleAgeManager).GetModel("Config") as ConfigModel;

		// Billing
		List<string> productIds = new List<string>();

		productIds = BubbleConsts.ANDROID_PRODUCTS_IDS;

		_productIds = new string[productIds.Count];
		productIds.CopyTo(_productIds, 0);
	}

	protected override void Clean()
	{
		_configModel = null;
		_productIds = null;
	}

	public void Execute()
	{
		// Android Billing
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		GoogleIABManager.billingSupportedEvent += androidBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += androidBillingNotSupported;
		// Completion is signalled here, so whatever runs after this task does not wait for
		// isBillingSupported or the product prices to be set.
		complete(this);
	}

	private void androidBillingSupported()
	{
		Debug.Log("PAYMENTS - Billing supported");
		_configModel.isBillingSupported = true;
		GoogleIAB.setAutoVerifySignatures(true);
		GoogleIABManager.billingSupportedEvent -= androidBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= androidBillingNotSupported;
		GoogleIAB.queryInventory(_productIds);
		GoogleIABManager.queryInventorySucceededEvent += getInventorySuccess;
		GoogleIABManager.queryInventoryFailedEvent += getInvetoryFail;
	}
	
	private void androidBillingNotSupported(string error)
	{
		Debug.Log("PAYEMNTS - Billing not supported: " + error);
		_configModel.isBillingSupported = false;
		GoogleIABManager.billingSupportedEvent -= androidBillingSupported;
		GoogleIABManager.billingNotSupportedEvent -= androidBillingNotSupported;
		Destroy(this);
	}

	private void getInventorySuccess(List<GooglePurchase> purchases, List<GoogleSkuInfo> products)
	{
		Debug.Log("PAYMENTS - products: " + products.Count);
		Debug.Log("PAYMENTS - purchases: " + purchases.Count);

		GoogleIABManager.queryInventorySucceededEvent -= getInventorySuccess;
		GoogleIABManager.queryInventoryFailedEvent -= getInvetoryFail;

		// Save cost
		Dictionary<string, GoogleSkuInfo> prices = _configModel.mobileProducts;

		foreach (GoogleSkuInfo info in products)
		{
			// Dictionary.Add throws on a key already present, so a product id already stored in
			// mobileProducts stops the loop before Destroy runs.
			prices.Add(info.productId, info);
		}

		Destroy(this);
	}
	
	private void getInvetoryFail(string error)
	{
		Debug.Log("PAYMENTS - inventory fails: " + error);

		GoogleIABManager.queryInventorySucceededEvent -= getInventorySuccess;
		GoogleIABManager.queryInventoryFailedEvent -= getInvetoryFail;
		Destroy(this);
	}
}
