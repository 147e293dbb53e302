/*
 * Each tap on this object's Tap adds a GameToMap component to the main object and launches it.
 */
using UnityEngine;

public class ExitGameSetup : BaseBehaviour {

	protected override void Init() 
	{
		   	Tap tap = gameObject.GetComponent<Tap>();
        	tap.onTap += exitGame;
	}
	
	private void exitGame()
	{
		_mainObject.AddComponent<GameToMap>().Launch();
	}
}
