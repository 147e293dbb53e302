/*
 * Lives store popup built on BuyPopup. Slot titles come from four translated strings, prices come
 * from the store product list, and buying runs ManagePayments. After a purchase, offers 0 and 1
 * close the popup, while offers 2 and 3 grey out and disable slot_4 and move the selection back to
 * slot_1. Slot_4 is also disabled up front when lives are already at the maximum.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyLivesPopup : BuyPopup {
	private List<string> _translation = null;
	public Shader disableShader;

	protected override void Clean(){
		base.Clean();
		_translation.Clear();
		_translation = null;
	}
	
	private void initTranslations(){
		// One text per slot in slot order; setOffers reads them by slot index.
		_translation = new List<string>();
		_translation.Add(_gameModel.GetText("info_livesForWeek"));
		_translation.Add(_gameModel.GetText("info_livesForDay"));
		_translation.Add(_gameModel.GetText("info_additionalSlot"));
		_translation.Add(_gameModel.GetText("info_refill"));
	}
	
	protected override void setOffers(){
		initTranslations();
		GameObject sl = null;
		for(int i=0;i<offerNumber;i++){
			string offer = _storeConfig.Lives[i];
			sl = gameObject.transform.FindChild("slot_"+(i+1)).gameObject;
			//if has such item load price else remove slot
			GoogleSkuInfo skuItem = null;
			if(_configModel.mobileProducts.TryGetValue("com.norsalin.bubbleage.life"+i,out skuItem)){
				sl.transform.FindChild("priceText").GetComponent<TextMesh>().text = skuItem.price;
			}else{
				sl.SetActive(false);
			}
			sl.transform.FindChild("titleText").GetComponent<TextMesh>().text = ConversionUtils.lineWrap(_translation[i],19,true);
		}
		//disable 4 slot if no need in lives
		if(_gameModel.maxLives == (int)_gameModel.lives){
			sl = gameObject.transform.FindChild("slot_4").gameObject;
			sl.GetComponent<Button>().onTapEnd -= updateSlot;
			sl.renderer.material.shader = disableShader;
		}
	}
	
	
	protected override void buy(GameObject button){
		_loader.Show();
		GoogleSkuInfo sku = _configModel.mobileProducts["com.norsalin.bubbleage.life"+_currentOfferId];
		ManagePayments command = gameObject.AddComponent<ManagePayments>();
		command.boughtComplete += this.transactionComplete;
		command.boughtFail += transactionFail;
		command.BuyProduct(sku);
	}

	protected override void transactionComplete(string productId){
		_loader.Hide();
		// Offer ids are zero-based, so 0 and 1 are slot_1 and slot_2.
		if(_currentOfferId==0||_currentOfferId==1){
			_popupManager.HideLastPopup();
		}else if(_currentOfferId==2||_currentOfferId==3){
			GameObject sl = gameObject.transform.FindChild("slot_"+4).gameObject;
			sl.GetComponent<Button>().onTapEnd -= updateSlot;
			sl.renderer.material.shader = disableShader;
			// Selecting slot_1 through updateSlot moves the checkmark and the current offer away
			// from the disabled slot.
			updateSlot(gameObject.transform.FindChild("slot_1").gameObject);
		}
	}
	
	private void addCurrentProduct(){
		_loader.Hide();
		_popupManager.HideLastPopup();
	}
}
