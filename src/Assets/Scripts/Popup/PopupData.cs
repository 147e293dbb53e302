/*
 * Holds an arbitrary payload object on a popup and drops the reference on destroy.
 */
using UnityEngine;

public class PopupData : MonoBehaviour
{   
    public object data;
	
	void OnDestroy()
	{
		data = null;
	}
}
