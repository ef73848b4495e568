// Stand-in for Google Mobile Ads (not its code): no ad service here. A banner reports the height
// an adaptive banner takes on this screen; an interstitial loads at once, and a shown one closes at
// once (counted) and must be loaded again.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public sealed class AdSize
    {
        /// <summary>The height in dp; 0 for the smart banner, which picks it from the screen.</summary>
        readonly int height;

        AdSize(int height) { this.height = height; }

        public static readonly AdSize Banner = new AdSize(50);
        public static readonly AdSize SmartBanner = new AdSize(0);

        /// <summary>Screens up to 400 dp high get 32 dp, up to 720 dp 50 dp, taller ones 90 dp.</summary>
        internal float HeightInDp()
        {
            if (height > 0) return height;
            float screenDp = Screen.height * 160f / Screen.dpi;
            return screenDp <= 400 ? 32 : screenDp <= 720 ? 50 : 90;
        }
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    /// <summary>Loading, showing, hiding and destroying change nothing that anyone reads here.</summary>
    public class BannerView
    {
        readonly AdSize size;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { size = adSize; }

        public void LoadAd(AdRequest request) { }

        public void Show() { }

        public void Hide() { }

        public void Destroy() { }

        public float GetHeightInPixels() => size.HeightInDp() * Screen.dpi / 160f;
    }

    public class InterstitialAd
    {
        bool loaded, destroyed;

        /// <summary>How many interstitials were shown since start-up (the example and tests read it).</summary>
        public static int ShownCount { get; private set; }

        public InterstitialAd(string adUnitId) { }

        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            if (!destroyed) loaded = true;
        }

        public bool IsLoaded() => loaded;

        /// <summary>Shows a loaded ad, which the player closes at once; it is used up.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            ShownCount++;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }
}
