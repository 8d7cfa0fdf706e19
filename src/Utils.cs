/*
 * Builds the store rating address from the app identifier and declares a session event.
 */
using System;
using UnityEngine;

public static class Utils
{
	public static string StorePageURLRate
	{
		get { return "https://play.google.com/store/apps/details?id=" + Application.identifier; }
	}

	public static event Action OnSessionCountChanged;
}
