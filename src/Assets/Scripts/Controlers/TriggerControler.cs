/*
 * Handles bubbles that fall into this trigger. Each bubble tagged "bubble" or "bubbledroped" adds
 * _Value points, spawns DestroyEffect at its position and is destroyed, and the ground sound plays
 * at most once per second. An "endBubble" lowers the shared static end counter, and once the level
 * is complete and that counter reaches zero, the level restarts after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class TriggerControler : MonoBehaviour {
	
	public GamePlayAcidController acid;
	public GamePlaySoundCintroller _sounds;
	public GamePlayUserData _userData;
	public GameObject DestroyEffect;
	
	public int _Value = 200;
	
	private bool canPlaySound = true;
	
	// Use this for initialization
	void Start () {
	}
	
	void OnTriggerEnter (Collider other) {		
		if(other.gameObject.tag == "bubbledroped" || other.gameObject.tag == "bubble")
		{
			// The flag stays false until SoundPause clears it one second later, so a burst of
			// landing bubbles plays a single sound.
			if(canPlaySound){
				_sounds.PlayGroundSound();
				canPlaySound = false;
				StartCoroutine(SoundPause());
			}
			_userData.AddPlayerScore(_Value);
			Instantiate(DestroyEffect, other.transform.position, transform.rotation);
			Object.Destroy(other.gameObject);
			if(other.name == "endBubble")
        	{
				GamePlayUserData.endShoottingBubbles--;
        	}			
			if(GamePlayUserData.isLevelCompeed && GamePlayUserData.endShoottingBubbles == 0)
			{
					StartCoroutine(RestartLevel());
			}
		}
		
	}
	
	IEnumerator RestartLevel () {
	    yield return new WaitForSeconds(1.5f);	
		_userData.Restart();
	}
	
	IEnumerator SoundPause () {
	    yield return new WaitForSeconds(1.0f);
		canPlaySound = true;
	}
}
