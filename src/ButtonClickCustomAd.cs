/*
 * On click, logs the custom-ad click to Firebase Analytics and opens the store page for the
 * package named in Remote Config.
 */
using Firebase.Analytics;
using UnityEngine;

public class ButtonClickCustomAd : MonoBehaviour
{
    private void OnMouseDown()
    {
        FirebaseAnalytics.LogEvent("SA_customAd_clicked");
        Application.OpenURL("market://details?id=" + Constants.CustomAdsAndroidPackageName);
    }
}
