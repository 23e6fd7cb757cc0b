/*
 * Checks Remote Config once, on construction, and instantiates the CustomAds prefab only when
 * custom ads are on. Show then displays it through its CustomAdController, or does nothing if no
 * prefab was created.
 */
using UnityEngine;

public class CustomAd
{
    private GameObject CustomAdPrefab;

    public CustomAd()
    {
        Debug.Log("GameLog - RequestCustomAds");
        if (Constants.CustomAdsActive)
        {
            Debug.Log("GameLog - CustomAdsActive TRUE");

            CustomAdPrefab = GameObject.Instantiate(Resources.Load("Prefab/CustomAds") as GameObject);

            Debug.Log("GameLog - CustomAdsActive Result "+ (CustomAdPrefab != null ? "OK" : "NULL"));
        }

     }

    public void Show()
    {
        if (CustomAdPrefab != null)
        {
            CustomAdPrefab.GetComponent<CustomAdController>().Show(true);
        }

    }
}
