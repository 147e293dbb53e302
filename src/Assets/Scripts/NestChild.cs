using UnityEngine;

// part of the spider's nest: a pop of three or more beside it destroys it
public class NestChild : MonoBehaviour {

	public void TestNest () {
		GameObject.Find("-Sounds").GetComponent<GamePlaySoundCintroller>().PlaySpiderDeathSound();
		Destroy(gameObject);
	}

	public void StopNEstCorutine () {
		StopAllCoroutines();
	}
}
