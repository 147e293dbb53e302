/*
 * Stores the current time in Unix seconds under a player-prefs key on first run only, leaving any
 * saved value alone, then completes at once.
 */
using System;

using UnityEngine;

public class InitStats : BaseBehaviour, ITask
{
	public event OnTaskDelegate complete;
	public event OnTaskDelegate fail;

	public void Execute()
	{
		string device_uid 	= "";
    	device_uid = SystemInfo.deviceUniqueIdentifier;

		if (!PlayerPrefs.HasKey("user_last_purchase_date"))
		{
			PlayerPrefs.SetString("user_last_purchase_date", ConversionUtils.ConvertToUnixSeconds(DateTime.Now).ToString());
		}

		complete(this);
	}
}
