/*
 * Cycles the shared GamePlayDeviceControll.currentProfile through 0, 1 and 2 on each click, sends
 * the new index to "-MainComponents" through SetNewProfile and shows that index's name from
 * namesValues.
 */
using UnityEngine;

public class SensivitySettings : MonoBehaviour 
{
	public TextMesh _text;
	public int currentValue;
	
	// Use this for initialization
	void Start () 
	{
		currentValue = GamePlayDeviceControll.currentProfile;
		
		UpdateText();
		
	}
	
	void OnMouseDown()
	{
		// Wraps at 2, so a click at 2 returns to 0.
		if (GamePlayDeviceControll.currentProfile == 2) 
		{
			GamePlayDeviceControll.currentProfile = 0;
		} 
		else 
		{
			GamePlayDeviceControll.currentProfile++;
		}
		
		currentValue = GamePlayDeviceControll.currentProfile;
		
		UpdateText();
		
	}
	
	void UpdateText()
	{
		GameObject.Find("-MainComponents").SendMessage( "SetNewProfile", currentValue );
		_text.text = GamePlayDeviceControll.namesValues[ currentValue ];
	}
}
