/*
 * Coins store popup built on BuyPopup. It sets the title, fills each of the offerNumber slots from
 * the store config's coin offers and the store product list, and buys the selected offer through
 * ManagePayments. Success and failure are left to the BuyPopup handlers, which hide the spinner.
 */
using UnityEngine;

public class BuyCoinsPopup : BuyPopup {

	protected override void initLangs(){
		TextMesh popupName = gameObject.transform.FindChild("popupNameText").GetComponent<TextMesh>() as TextMesh;
		popupName.text = _gameModel.GetText("label_addCoins");
	}
	
	protected override void setOffers(){
		GameObject sl =null;
		for(int i=0;i<offerNumber;i++){
			sl = gameObject.transform.FindChild("slot_"+(i+1)).gameObject;
			PaymentOffer offer  = _storeConfig.Coins[i];
			//if has such item load price else remove slot
			GoogleSkuInfo skuItem = null;
			// The product key is the coins prefix plus the zero-based slot index. Slots without a
			// product are deactivated, but their amount text is still filled in.
			if(_configModel.mobileProducts.TryGetValue("com.norsalin.bubbleage.coins"+i,out skuItem)){
				sl.transform.FindChild("priceText").GetComponent<TextMesh>().text = skuItem.price;
			}else{
				sl.SetActive(false);
			}
			sl.transform.FindChild("cashText").GetComponent<TextMesh>().text = ConversionUtils.addSeparateCharToValue(System.Convert.ToInt32(offer.value),",");
		}
	}
	
	protected override void buy(GameObject button){
		_loader.Show();
		// Indexer lookup, so the product for _currentOfferId must exist in mobileProducts.
		GoogleSkuInfo sku = _configModel.mobileProducts["com.norsalin.bubbleage.coins"+_currentOfferId];
		ManagePayments command = gameObject.AddComponent<ManagePayments>();
		command.boughtComplete += transactionComplete;
		command.boughtFail += transactionFail;
		command.BuyProduct(sku);
	}
}
