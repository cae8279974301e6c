// Stand-in for Prime31's EtceteraAndroid plug-in (Android web view and review prompt): logs what it is asked to show.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showWebView(string url) { Debug.Log("EtceteraAndroid.showWebView: " + url); }

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		Debug.Log("EtceteraAndroid.askForReviewNow: " + title + " / " + message + (isAmazonAppStore ? " (Amazon)" : ""));
	}
}
