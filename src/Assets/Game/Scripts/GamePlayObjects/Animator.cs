/*
 * Swaps the renderer's main texture through tail, one entry every time seconds, by restarting the
 * coroutine after each step. With loop off, it stops on the last texture.
 */
using System.Collections;

public class Animator : UnityEngine.MonoBehaviour {
	void Start(){
		StartCoroutine (WaitForChange());
	}
	public float time = 0.5f;
	public bool loop = true;
	
	public UnityEngine.Texture2D[] tail;
	bool Stop = false;
	int i = 0;
	
	IEnumerator  WaitForChange (){
		yield return new UnityEngine.WaitForSeconds (time);
		// i equals tail.Length once the last texture has been shown.
		if(i == tail.Length && loop){
			i = 0;
		}
		else if(i == tail.Length && !loop){
			i = tail.Length-1;
			renderer.material.mainTexture = tail[i];
			Stop = true;
		}
		renderer.material.mainTexture = tail[i];
		i++;
		if(!Stop){
			StartCoroutine (WaitForChange());
		}
	}
}
