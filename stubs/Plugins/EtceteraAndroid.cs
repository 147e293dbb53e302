// Stands in for the Prime31 Etcetera plug-in for Android (EtceteraAndroid): the e-mail it would hand to the device's composer goes to the log.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Debug.Log("EtceteraAndroid:: e-mail composer - to: " + toAddress + ", subject: " + subject + ", " + (isHTML ? "html" : "text") + " body: " + text);
	}
}
