/*
 * On Awake, starts Android Crashlytics by passing Unity's current activity to its static start
 * method through JNI.
 */
using UnityEngine;

public class Crashlytics : MonoBehaviour {

	void Awake()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaClass crashlytics = new AndroidJavaClass("com.crashlytics.android.Crashlytics");
		crashlytics.CallStatic("start", activity);
	}
}
