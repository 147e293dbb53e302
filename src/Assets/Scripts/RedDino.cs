/*
 * Calls DubbleBubble on any bubble or dropped bubble that collides with this object and carries a
 * DropTest component.
 */
using UnityEngine;

public class RedDino : MonoBehaviour {

	private bool isActivate=true;

	void Start () {	}
	
	void OnCollisionEnter(Collision collision){
		if(isActivate){
			if(collision.gameObject.tag=="bubbledroped" || collision.gameObject.tag=="bubble"){
				if(collision.gameObject.GetComponent<DropTest>()){
					collision.gameObject.GetComponent<DropTest>().DubbleBubble();
				}
			}
		}
	}


}
