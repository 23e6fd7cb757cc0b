/*
 * Holds game tuning values, resource folder prefixes, sound names and Remote Config key names as
 * static fields. Its getters compute values on each access: a random combo word, three integers
 * parsed from Remote Config, and a fresh list of in-app products. The folder strings are prefixes
 * that callers complete, as PrefabManager does by appending an object number.
 */
using Firebase.RemoteConfig;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public static class Parameters
{
    /// <summary>
    /// The pool for ComboWordTitle, with 15 entries.
    /// </summary>
    private static List<string> ListComboWords = new List<string>()
        {"Wow!","Great!","Awesome!" ,"Superb!","Incredible!","Hurrah!",
         "Beautiful!","Epic!", "Super!","Marvelous!","Fantastic!","Splendid!","Wonderful!","Excellent!","Sweet!" };

    public static string GameoversBeforeAdsKey = "gameovers_before_ads";
    public static string MinScoreToaddGameoverAdsKey = "min_score_toadd_gameover_ads";
    public static string LevelForRateUsKey = "level_for_rate";

    /// <summary>
    /// Ends in Object_ so a number can be appended; for example, object 3 loads
    /// Prefab/Objects/Object_3.
    /// </summary>
    public static string PrefabObjectFolder = "Prefab/Objects/Object_";
    public static string ImageObjectFolder = "Images/Objects/Object_";
    public static string ImageMachineFolder = "Images/Machines/";
    public static string ButtonsImageFolder = "Images/Buttons/";

    public static string ButtonSoundName = "Button_37";
    public static string ButtonSoundMuteName = "Button_37_1";

    public static float InitialSpeedDefault = 4f;
    public static float InitialSpeedEndless = 7f;
    public static float InitialSpeedTimeChallenge = 11f;
    public static float TimeForNextBall = 0.7f;
    public static float TimeToTimeChallenge = 20f;
    public static float TimeForCancelContinue = 10f;

    public static int PresentStars = 50;
    public static int HourForNextPresent = 24;
    public static int InitialStars = 100;
    public static int StarsForVideo = 20;
    public static int PointsForLevel = 500;
    public static int StarsForLevel = 50;
    public static int LifesEndlessMode = 3;
    public static int PointsForComboEndless = 10;
    public static int PointsForComboTimeChallenge = 20;
    public static int StarsForCombo = 1;
    public static int BreaksToIncreseSpeed = 10;
    public static int NumberOfBreaksToIncreseMultiplier = 30;

    //_______________________________________________________________
    public static string ComboWordTitle
    {
        get
        {
            // The int overload of Random.Range excludes its upper bound, so with 15 words the
            // index runs from 0 to 14.
            return Parameters.ListComboWords[Random.Range(0, Parameters.ListComboWords.Count)];
        }
    }

    //_______________________________________________________________
    public static int ConsecutiveGameOverForShowVideo
    {
        get
        {
            // Parsed on every access; int.Parse throws FormatException when the remote value is
            // not plain integer text, and the same holds for the two getters below.
            return int.Parse(FirebaseRemoteConfig.GetValue(GameoversBeforeAdsKey).StringValue);
        }
    }
    public static int MinScoreToAddGameOverAds
    {
        get
        {
            return int.Parse(FirebaseRemoteConfig.GetValue(MinScoreToaddGameoverAdsKey).StringValue);
        }
    }

    public static int LevelForRateUs
    {
        get
        {
            return int.Parse(FirebaseRemoteConfig.GetValue(LevelForRateUsKey).StringValue);
        }
    }

    /// <summary>
    /// Builds a new list on each access: three consumable star packs of 300, 700 and 1500, and one
    /// non-consumable no-ads product that also carries a PurchaseAmount of 1500.
    /// </summary>
    public static List<InAppPurchases> InAppPurchasesList
    {
        get
        {
            List<InAppPurchases> list = new List<InAppPurchases>();
            list.Add(new InAppPurchases("com.melvotix.kys.breakthings.300stars", ProductType.Consumable) { PurchaseAmount = 300 });
            list.Add(new InAppPurchases("com.melvotix.kys.breakthings.700stars", ProductType.Consumable) { PurchaseAmount = 700 });
            list.Add(new InAppPurchases("com.melvotix.kys.breakthings.1500stars", ProductType.Consumable) { PurchaseAmount = 1500 });
            list.Add(new InAppPurchases("com.melvotix.kys.breakthings.noads", ProductType.NonConsumable) { PurchaseAmount = 1500 });
            return list;
        }
    }
}
