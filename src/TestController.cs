/*
 * Test scene behaviour that starts the game configuration, enables purchasing, subscribes to
 * reward and rate-us notifications, and exposes button handlers that trigger a purchase, message
 * and rating dialogs, and banner, interstitial, rewarded and custom ad requests.
 */
using Firebase.Analytics;
using GameConfig;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Used only by OnClickBuy; purchasing is enabled with a different list,
        // Parameters.InAppPurchasesList.
        ProductsList = new List<InAppPurchases>
        {
            new InAppPurchases{ Id = "com.melvotix.com", Type = UnityEngine.Purchasing.ProductType.Consumable, Price = 2.00F,PurchaseAmount= 200.00F },
        };

        GameConfig.Game.Start();
        GameConfig.Game.EnablePurchase(Parameters.InAppPurchasesList);
        GameConfig.Game.OnReciveNotificationRewarded += OnReciveNotificationRewarded_event;
        GameConfig.Game.OnReciveNotificationRateUs += OnReciveNotificationRateUs_event;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Forwards each frame tick to the game configuration.
        GameConfig.Game.Update();
    }
    // The game's events are static: leave them, or a destroyed test scene keeps receiving them
    void OnDestroy()
    {
        GameConfig.Game.OnReciveNotificationRewarded -= OnReciveNotificationRewarded_event;
        GameConfig.Game.OnReciveNotificationRateUs -= OnReciveNotificationRateUs_event;
    }
    private List<InAppPurchases> ProductsList;
    public void OnReciveNotificationRewarded_event(object sender, EventArgs arg)
    {
        // sender is unboxed to int, so a sender of any other type throws InvalidCastException.
        Debug.Log("WIN " + (int)sender);
    }
    public void OnReciveNotificationRateUs_event(object sender, EventArgs arg)
    {
        // All three callbacks are empty, so the dialog's choices trigger no action here.
        MessageManager.Build.ShowRate(
            () =>
            {
            },
            () =>
            {
            },
            () =>
            {
            }
         );
    }
    public void OnClickBuy()
    {
        // Buys the one product built in Start.
        Purchaser.Build.Buy(ProductsList[0]);
    }
    public void OnClickRate()
    {
        MessageManager.Build.ShowRate(
            () =>
            {
            },
            () =>
            {
            },
            () =>
            {
            }
         );
    }
    public void OnClickMessakge()
    {
        // Shows a titled message with one button whose action logs to the console.
        MessageManager.Build.ShowMessage("Test", "You WON!", "Thanks", () => Debug.Log("Action"));
    }
    public void ShowBanner()
    {
        AdsManager.Build.RequestBanner(true);
    }
    public void ShowInterstitial()
    {
        AdsManager.Build.RequestInterstitial();
    }
    public void ShowRewarded()
    {
        AdsManager.Build.RequestCurrency();
    }
    public void ShowCustomAds()
    {
        AdsManager.Build.RequestCustomAds();
    }
}
