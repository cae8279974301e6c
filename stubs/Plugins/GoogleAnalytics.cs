// Stand-in for the Google Analytics plug-in (page-view tracking): logs each page view.
using UnityEngine;

#pragma warning disable CS8981 // the plug-in really names the class in lower case
namespace Google
{
	public static class analytics
	{
		public static void logPageView(string page) { Debug.Log("Google.analytics.logPageView: " + page); }
	}
}
