// Stand-in for the mobile ads plug-in (namespaces GoogleMobileAds and GoogleMobileAds.Api). It is an
// ad service and is not rebuilt: a load fills the ad at once unless the network is set to no-fill,
// and showing an ad prints its unit.
using System;

namespace GoogleMobileAds
{
    /// <summary>
    /// The ad network behind every ad; the start program can stop it filling ads.
    /// </summary>
    public static class AdNetwork
    {
        public static bool fills = true;
    }
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Console.WriteLine("[ads] initialized");
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class Reward : EventArgs
    {
    }

    public class AdErrorEventArgs : EventArgs
    {
    }

    /// <summary>
    /// One ad of a unit: it fills on load, or says it failed, and shows once, then closes.
    /// </summary>
    public abstract class Ad
    {
        protected readonly string adUnitId;
        protected bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToLoad;

        protected Ad(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public bool IsLoaded() => loaded;

        public virtual void LoadAd(AdRequest request)
        {
            loaded = AdNetwork.fills;
            if (!loaded)
            {
                OnAdFailedToLoad?.Invoke(this, new AdErrorEventArgs());
            }
        }

        public virtual void Show()
        {
            if (loaded)
            {
                loaded = false;
                Console.WriteLine("[ads] shown: " + adUnitId);
                Shown();
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void Shown()
        {
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) : base(adUnitId)
        {
        }

        /// <summary>
        /// Releases the ad: it no longer shows.
        /// </summary>
        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardedAd : Ad
    {
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;

        public RewardedAd(string adUnitId) : base(adUnitId)
        {
        }

        public override void Show()
        {
            if (!loaded)
            {
                OnAdFailedToShow?.Invoke(this, new AdErrorEventArgs());
            }
            base.Show();
        }

        protected override void Shown()
        {
            OnUserEarnedReward?.Invoke(this, new Reward());
        }
    }

    public class BannerView : Ad
    {
        public bool shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) : base(adUnitId)
        {
        }

        public override void Show()
        {
            shown = true;
            Console.WriteLine("[ads] banner shown");
        }

        public void Hide()
        {
            shown = false;
            Console.WriteLine("[ads] banner hidden");
        }
    }
}
