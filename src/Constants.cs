/*
 * Gives static access to settings from two sources. The first is a JSON config resource that
 * LoadGameData loads once into a ConstantsJson. The second is Firebase Remote Config, which is
 * read on every access. The ad IDs, package name, store links and key getters all read the loaded
 * data, so LoadGameData must run first or they throw on the null Data. When the resource is
 * missing, the data keeps its constructor defaults of empty strings.
 */
using Firebase.RemoteConfig;
using System.Collections.Generic;
using UnityEngine;

public class Constants
{
    //Variables
    static string customAdsActive = "custom_ads_active";
    static string customAdsImageUrl = "custom_ads_imageurl";
    static string customAdsAndroidPackageName = "custom_ads_android_packagename";
    static string customAdsIosPackageName = "custom_ads_ios_packagename";
    //______________________________________________________________
    private static ConstantsJson Data;

    //_____________________________________________________________________________
    public static string appId { get { return Data.AdAppId_Android; } }
    /// <summary>
    /// These getters return only the Android fields of the config, on every platform.
    /// </summary>
    public static string adUnitIdBanner { get { return Data.AdUnitIdBanner_Android; } }
    public static string adUnitIdInterstitial { get { return Data.AdUnitIdInterstitial_Android; } }
    public static string adUnitIdRewarded { get { return Data.AdUnitIdRewarded_Android; } }

    public static string PackageName { get { return Data.PackageName; } }
    
    /// <summary>
    /// Each rate link appends a config value to a fixed store prefix; when that value is empty,
    /// only the prefix remains.
    /// </summary>
    public static string Android_Rate_Url { get { return "market://details?id=" + Constants.PackageName; } }
    public static string iOS_Rate_Url { get { return "itms-apps://itunes.apple.com/app/id" + Data.IOS_Id; } }

    public static string AppFlayerKey { get { return Data.AppFlayerKey; } }
    public static string AppFlayerAppIdiOS { get { return Data.IOS_Id; } }

    //________________________________________________________________________________
    public static Dictionary<string, object> DefautlsValuesFireBaseRemoteConfig()
    {
        // A new dictionary is built on each call, so Add never meets a duplicate key; custom ads
        // default to off and the other three keys to empty strings.
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add(customAdsActive,false );
        dictionary.Add(customAdsImageUrl, string.Empty);
        dictionary.Add(customAdsAndroidPackageName, string.Empty);
        dictionary.Add(customAdsIosPackageName, string.Empty);
        return dictionary;    
    }

    /// <summary>
    /// Each getter queries Remote Config on every call, so it returns whatever value is active at
    /// that moment.
    /// </summary>
    public static bool CustomAdsActive { get { return FirebaseRemoteConfig.GetValue(customAdsActive).BooleanValue; } }
    public static string CustomAdsImageUrl { get { return FirebaseRemoteConfig.GetValue(customAdsImageUrl).StringValue; } }
    public static string CustomAdsAndroidPackageName { get { return FirebaseRemoteConfig.GetValue(customAdsAndroidPackageName).StringValue; } }
    public static string CustomAdsIosPackageName { get { return FirebaseRemoteConfig.GetValue(customAdsIosPackageName).StringValue; } }
    //______________________________________________________________
    public static void LoadGameData()
    {
        // Set to defaults first, so Data is non-null even when the resource is missing.
        Data = new ConstantsJson();
        var json = Resources.Load("ConfigFiles/config");
        if (json != null)
        {
            // The parsed object replaces the defaults as a whole.
            Data = JsonUtility.FromJson<ConstantsJson>(json.ToString());
            Debug.Log("GameLog - Load Data");
        }
        else
        {
            Debug.LogWarning("GameLog - Please add config.json in Common/Resources/ConfigFiles Folder");
        }
    }    
    //_____________________________________________________________________________
}


/// <summary>
/// Serializable, so JsonUtility can map JSON keys onto the public fields by name.
/// </summary>
[System.Serializable]
public class ConstantsJson
{
    public string PackageName;
    public string IOS_Id;

    public string AdAppId_Android;
    public string AdUnitIdBanner_Android;
    public string AdUnitIdInterstitial_Android;
    public string AdUnitIdRewarded_Android;

    public string AdAppId_iOS;
    public string AdUnitIdBanner_iOS;
    public string AdUnitIdInterstitial_iOS;
    public string AdUnitIdRewarded_iOS;

    public string AppFlayerKey;

    /// <summary>
    /// Every field starts as an empty string rather than null, so getters on a default instance
    /// return empty text.
    /// </summary>
    public ConstantsJson()
    {
        PackageName = string.Empty;
        IOS_Id = string.Empty;

        AdAppId_Android = string.Empty;
        AdUnitIdBanner_Android = string.Empty;
        AdUnitIdInterstitial_Android = string.Empty;
        AdUnitIdRewarded_Android = string.Empty;

        AdAppId_iOS = string.Empty;
        AdUnitIdBanner_iOS = string.Empty;
        AdUnitIdInterstitial_iOS = string.Empty;
        AdUnitIdRewarded_iOS = string.Empty;

        AppFlayerKey = string.Empty;
    }

    public void ShowDataConsole()
    {
        Debug.Log("GameLog - PackageName > " + this.PackageName);
        Debug.Log("GameLog - IOS_Id > " + this.IOS_Id);

        Debug.Log("GameLog - AdAppId_Android > " + this.AdAppId_Android);
        Debug.Log("GameLog - AdUnitIdBanner_Android > " + this.AdUnitIdBanner_Android);
        Debug.Log("GameLog - AdUnitIdInterstitial_Android > " + this.AdUnitIdInterstitial_Android);
        Debug.Log("GameLog - AdUnitIdRewarded_Android > " + this.AdUnitIdRewarded_Android);

        Debug.Log("GameLog - AdAppId_iOS > " + this.AdAppId_iOS);
        Debug.Log("GameLog - AdUnitIdBanner_iOS > " + this.AdUnitIdBanner_iOS);
        Debug.Log("GameLog - AdUnitIdInterstitial_iOS > " + this.AdUnitIdInterstitial_iOS);
        Debug.Log("GameLog - AdUnitIdBanner_iOS > " + this.AdUnitIdBanner_iOS);
        Debug.Log("GameLog - AdUnitIdRewarded_iOS > " + this.AdUnitIdRewarded_iOS);

        // Only whether the key is empty is logged, never its value.
        Debug.Log("GameLog - AppFlayerKey > " + (string.IsNullOrEmpty(this.AppFlayerKey) ? "<empty>" : "<set>"));
    }


}
