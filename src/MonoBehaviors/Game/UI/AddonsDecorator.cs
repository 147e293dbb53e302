/*
 * Plays reward animations. Cash, coins or a named booster are instantiated under this object at
 * the target's local position, tweened to a random offset, held, then faded and destroyed through
 * addonEnd. For cash and coins, a CashEvent or CoinsEvent is dispatched after the full animation
 * so displays can refresh.
 */
using UnityEngine;
using System.Collections;

public class AddonsDecorator : MonoBehaviour {			
		
	public GameObject cashPrefab;
	public GameObject coinsPrefab;
	public GameObject[] boostersPrefabs;
	
	public float transitionTime = 0.75f;
    public float idleTime = 1.0f;
    public float flashTime = 0.5f;
	
	void OnDestrou() {
        StopAllCoroutines();
    }
	
	public void DecorateWithCash(GameObject gameToDecorate, int cashAmount) {
        if (gameToDecorate != null && cashAmount > 0) {
			GameObject cash;
            for (int i = 0; i < cashAmount; i++) {
                cash = Instantiate(cashPrefab) as GameObject;
                StartCoroutine(animate(cash, gameToDecorate.transform));
            }
			// Fires when the animation ends: 0.75 + 1.0 + 0.5 = 2.25 s with the default settings.
			Invoke("updateCash", transitionTime + idleTime + flashTime);
        }
    }
	
	public void DecorateWithCoins(GameObject gameToDecorate, int coinsAmout) {
        if (gameToDecorate != null && coinsAmout > 0) {		
			GameObject coin;
			// One coin sprite is made for every 25 coins, rounded up; for example 60 coins gives
			// 60/25 = 2.4, which becomes 3.
			int coinMods = Mathf.CeilToInt(coinsAmout / 25f);			
			for (int i = 0; i < coinMods; i++) {
                coin = Instantiate(coinsPrefab) as GameObject;
                StartCoroutine(animate(coin, gameToDecorate.transform));
            }
			Invoke("updateCoins", transitionTime + idleTime + flashTime);
        }
    }
	
	public void DecorateWithBooster(GameObject gameToDecorate, string boosterName) {
        if (gameToDecorate != null && boosterName != string.Empty) {		
			GameObject booster = createBooster(boosterName);
			StartCoroutine(animate(booster, gameToDecorate.transform));
        }
    }
	
	/// <summary>
	/// Looks up a prefab named "Booster_" plus the name and returns null when none matches.
	/// </summary>
	private GameObject createBooster(string boosterName){
		
		foreach(GameObject booster in boostersPrefabs){
			if(booster.name == "Booster_" + boosterName){
					return Instantiate(booster) as GameObject;
			}
		}
		return null;
	}
	
	private IEnumerator animate(GameObject animateObject, Transform toAttach) {
        float xRand = Random.Range(-1f, 1f);
        float yRand = Random.Range(1f, 2f);
        float zRand = Random.Range(0.5f, 1.5f);
        // The addon becomes a child of this object, but its position is copied from the target's
        // localPosition, so both parents should share a coordinate frame.
        animateObject.transform.parent = gameObject.transform;
        animateObject.transform.localPosition = toAttach.localPosition;
		iTween.MoveBy(animateObject, iTween.Hash("x", xRand, "y", yRand, "z", zRand, "time", transitionTime, "easetype", "easeOutQuint"));
		yield return new WaitForSeconds(transitionTime + idleTime);
		// After the fade, addonEnd is called on this object with the addon, and the addon is
		// destroyed.
		iTween.FadeTo(animateObject, iTween.Hash("time", flashTime, "alpha", 0f, "oncomplete", "addonEnd", "oncompleteparams", animateObject, "oncompletetarget", gameObject));
		
	}
	
	public void addonEnd(GameObject addon){
		Destroy(addon);
	}
	
	private void updateCash(){
		Singleton<EventManager>.Instance.DispatchEvent(new CashEvent(0));
	}
	
	private void updateCoins(){
		Singleton<EventManager>.Instance.DispatchEvent(new CoinsEvent(0));
	}
}
