/*
 * Reacts to a bubble on layer 2 entering its trigger by playing a sound and a jump animation.
 * SetActivity shows or hides the pet with its IN/OUT animations and switches this collider and
 * headCollider together.
 */
using UnityEngine;
using System.Collections;

public class DinoPets : MonoBehaviour {

	public BoxCollider headCollider;


	void OnTriggerEnter(Collider other){
		// The jump is not restarted while it is already playing.
		if(other.gameObject.tag=="bubble" || other.gameObject.tag=="bubbledroped"){
			if(other.gameObject.layer==2){
				GameObject.Find("-Sounds").SendMessage("PlayDino_1_Sound");
				if(!animation.IsPlaying("jump")){
					animation.Play("jump");
				}
			}
		}
	}

	IEnumerator Preapare(){
		yield return new WaitForSeconds(0.5f);
	}

	public void PlayIdleAnimation(){
		if(!animation.IsPlaying("Idle")){
			animation.Play("Idle");
		}

	}

	public void SetActivity(bool flag){
		if(flag && animation.IsPlaying("Idle")==false && animation.IsPlaying("GetBubble")==false){
			animation.Play("IN");
			headCollider.enabled=true;
			collider.enabled=true;
		}else if(flag==false && (animation.IsPlaying("Idle")==true || animation.IsPlaying("GetBubble") == true)){
			headCollider.enabled=false;
			animation.Play("OUT");
			collider.enabled=false;
		}else if(flag==false){
			headCollider.enabled=false;
			animation.Play("OUT");
			collider.enabled=false;
		}
	}
}
