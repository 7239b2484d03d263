/*
 * Quits on any pause or resume, on Android only, when the OS string and the device model both
 * contain the checked markers.
 */
using UnityEngine;

public class QuitOnHome : MonoBehaviour {

	void OnApplicationPause(bool pausestatus)
	{
        if (Application.platform == RuntimePlatform.Android &&
            SystemInfo.operatingSystem.Contains(" API-10 ") == true &&
            SystemInfo.deviceModel.Contains ("Samsung") == true)
        {
            Debug.Log("Quitting instead of just going home to avoid phone freeze...");
            Application.Quit();
        }
	}
}
