/*
 * Logs a notice when asked to open the store inside the editor.
 */
using UnityEngine;

public class AppstoreHandler
{
	public static void OpenAppInStore(int appID)
	{
		if (Application.isEditor)
		{
			Debug.Log("AppstoreHandler:: Cannot open Appstore in Editor.");
		}
	}
}
