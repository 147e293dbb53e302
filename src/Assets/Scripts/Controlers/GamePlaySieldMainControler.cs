using UnityEngine;

public class GamePlaySieldMainControler : MonoBehaviour
{


 

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
