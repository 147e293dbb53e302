/*
 * Collects bubbles for points. A bubble on layer 2 that touches an active pet plays a sound and
 * turns Idle into GetBubble. It also spawns a points effect, destroys the bubble and adds 500 to
 * the score. Preapare re-arms the pet half a second later. SetActivity shows or hides the pet with
 * its In/Out animations and collider.
 */
using UnityEngine;
using System.Collections;

public class FlyingPets : MonoBehaviour {

	private bool isActive=true;

	public GameObject _poitsFX;
	public GamePlayUserData playerData;

	// Use this for initialization
	void Start () {
		
	}

	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag=="bubble" || other.gameObject.tag=="bubbledroped"){
			if(other.gameObject.layer==2 && isActive){
				GameObject.Find("-Sounds").SendMessage("PlayDino_3_Sound");

				// Cleared before scoring, so any other bubbles arriving within the 0.5 seconds are
				// ignored until Preapare sets it back.
				isActive=false;
				if(animation.IsPlaying("Idle")){
					animation.Play("GetBubble");
				}
				
				Instantiate(_poitsFX, transform.position+new Vector3(0,1,-0.2f), transform.rotation);
				Destroy(other.gameObject);
				StartCoroutine(Preapare());
				playerData.AddPlayerScore(500);
				
				// Only bubbles named "endBubble" lower the shared counter, so the restart below
				// waits for the last of them once the level is complete.
				if(other.name=="endBubble"){
					GamePlayUserData.endShoottingBubbles--;
				}
				
				if(GamePlayUserData.isLevelCompeed && GamePlayUserData.endShoottingBubbles==0){
					playerData.Restart();
				}
			}
		}
	}


	IEnumerator Preapare(){
		yield return new WaitForSeconds(0.5f);
		isActive=true;
	}
	
	
	public void PlayIdleAnimation(){
		if(!animation.IsPlaying("Idle")){
			animation.Play("Idle");
		}
		
	}
	
	public void SetActivity(bool flag){
		if(flag && animation.IsPlaying("Idle")==false && animation.IsPlaying("GetBubble")==false){
			animation.Play("In");
			collider.enabled=true;
		}else if(flag==false && (animation.IsPlaying("Idle")==true || animation.IsPlaying("GetBubble") == true)){
			animation.Play("Out");
			collider.enabled=false;
		}
	}
}
