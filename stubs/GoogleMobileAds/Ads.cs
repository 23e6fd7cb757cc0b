// Stand-in for the Google Mobile Ads service. A load answers after a second of game time: filled, or
// with no fill when the ADMOB_NO_FILL setting is 1 (or a test sets MobileAds.NoFill). A rewarded video
// plays to its end, rewards and closes on the next frame, unless a test sets MobileAds.SkipVideos.
// An interstitial closes on the next frame. Shows are printed; whether a banner shows can be read.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static bool NoFill = Environment.GetEnvironmentVariable("ADMOB_NO_FILL") == "1";
        public static bool SkipVideos;

        public static void Initialize(string appId)
        {
            Console.WriteLine("[ads] initialized");
        }

        /// <summary>
        /// Answers a load a second later: onFilled, or onFailed with no fill.
        /// </summary>
        internal static void Answer(Action onFilled, EventHandler<AdFailedToLoadEventArgs> onFailed, object sender)
        {
            Engine.Invoke(1f, () =>
            {
                if (!NoFill)
                {
                    onFilled();
                }
                else if (onFailed != null)
                {
                    onFailed(sender, new AdFailedToLoadEventArgs { Message = "No fill" });
                }
            });
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class CustomNativeTemplateAd
    {
    }

    /// <summary>
    /// What the rewarded video and the interstitial share: loading, and the load and close events.
    /// </summary>
    public abstract class FullScreenAd
    {
        protected bool Loaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        protected void Load()
        {
            MobileAds.Answer(() => Loaded = true, (s, e) => OnAdFailedToLoad?.Invoke(s, e), this);
        }

        public bool IsLoaded()
        {
            return Loaded;
        }

        protected void Close()
        {
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Load();
        }

        public void Show()
        {
            Loaded = false;
            Console.WriteLine("[ads] rewarded video shown");
            Engine.Invoke(0f, () =>
            {
                if (!MobileAds.SkipVideos)
                {
                    OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
                }
                Console.WriteLine(MobileAds.SkipVideos ? "[ads] rewarded video skipped" : "[ads] rewarded video watched");
                Close();
            });
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            Loaded = false;
            Console.WriteLine("[ads] interstitial shown");
            Engine.Invoke(0f, Close);
        }

        /// <summary>
        /// Releases the ad: it can no longer be shown.
        /// </summary>
        public void Destroy()
        {
            Loaded = false;
        }
    }

    public class BannerView
    {
        private static int Shown;
        private bool Showing;
        private bool Destroyed;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
        }

        /// <summary>
        /// True while a loaded banner is on the screen.
        /// </summary>
        public static bool IsShowing { get { return Shown > 0; } }

        public void LoadAd(AdRequest request)
        {
            MobileAds.Answer(() =>
            {
                if (!Showing && !Destroyed)
                {
                    Showing = true;
                    Shown++;
                    Console.WriteLine("[ads] banner shown");
                }
            }, null, this);
        }

        public void Destroy()
        {
            Destroyed = true;
            if (Showing)
            {
                Showing = false;
                Shown--;
                Console.WriteLine("[ads] banner removed");
            }
        }
    }
}
