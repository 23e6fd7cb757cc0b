using Firebase.Messaging;
using Firebase.RemoteConfig;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GameConfig
{
    /// <summary>
    /// Starts the services: the bundled config, the remote config defaults and fetched values, the
    /// ads, the store and the push messages, which reach the scene on the main thread from Update.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// Raised for a rewarded push message; the sender is the boxed int star count.
        /// </summary>
        public static event EventHandler OnReciveNotificationRewarded;
        /// <summary>
        /// Raised for a rate-us push message.
        /// </summary>
        public static event EventHandler OnReciveNotificationRateUs;

        // Setting defaults replaces the whole set, so every default given so far is kept here.
        private static Dictionary<string, object> DefaultValues = new Dictionary<string, object>();
        // Push messages arrive off the main thread and wait here for the next Update.
        private static Queue<IDictionary<string, string>> ReceivedMessages = new Queue<IDictionary<string, string>>();

        public static void Start()
        {
            Constants.LoadGameData();

            AddFirebaseDefaultValues(Constants.DefautlsValuesFireBaseRemoteConfig());
            FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWith(
                task => FirebaseRemoteConfig.ActivateFetched(), TaskContinuationOptions.ExecuteSynchronously);

            AdsManager.Build.Init();

            FirebaseMessaging.MessageReceived += OnMessageReceived;
        }

        public static void AddFirebaseDefaultValues(Dictionary<string, object> values)
        {
            foreach (var value in values)
            {
                DefaultValues[value.Key] = value.Value;
            }
            FirebaseRemoteConfig.SetDefaults(DefaultValues);
        }

        public static void EnablePurchase(List<InAppPurchases> products)
        {
            Purchaser.Build.Start(products);
        }

        /// <summary>
        /// Called from the scene's Update: raises one event for each push message received since the
        /// last frame.
        /// </summary>
        public static void Update()
        {
            while (true)
            {
                IDictionary<string, string> data;
                lock (ReceivedMessages)
                {
                    if (ReceivedMessages.Count == 0)
                    {
                        return;
                    }
                    data = ReceivedMessages.Dequeue();
                }

                string type;
                data.TryGetValue("type", out type);
                if (type == "rewarded" && OnReciveNotificationRewarded != null)
                {
                    OnReciveNotificationRewarded(int.Parse(data["stars"]), EventArgs.Empty);
                }
                else if (type == "rateus" && OnReciveNotificationRateUs != null)
                {
                    OnReciveNotificationRateUs(null, EventArgs.Empty);
                }
            }
        }

        private static void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            lock (ReceivedMessages)
            {
                ReceivedMessages.Enqueue(e.Message.Data);
            }
        }
    }
}
