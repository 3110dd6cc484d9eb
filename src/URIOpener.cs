/*
 * Opens a URL through the Android Java bridge: it parses the URL into an android.net.Uri, wraps it
 * in an ACTION_VIEW intent and starts that intent from Unity's current activity.
 */
using UnityEngine;

public static class URIOpener
{
	public static void OpenURI(string url)
	{
		AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
		AndroidJavaObject uriObject =  uriClass.CallStatic<AndroidJavaObject>("parse",url);
		
		AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject (
			"android.content.Intent", 
			intentClass.GetStatic<string>("ACTION_VIEW"), 
			uriObject);
		AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("startActivity", intentObject);
	}
}
