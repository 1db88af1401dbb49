// Stand-in for the Google Mobile Ads API: each ad loads at once, reaches no network and prints
// on the console what the player would see of it.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize { width = 320, height = 50 };

        public int width, height;
    }

    public enum AdPosition { Bottom }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded, destroyed;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Console.WriteLine("[ad] interstitial " + adUnitId + " loaded");
        }

        public bool IsLoaded() => loaded && !destroyed;

        /// <summary>
        /// Prints even when the ad never loaded or was destroyed, because this stub checks neither
        /// flag; the real interstitial shows nothing until it has loaded.
        /// </summary>
        public void Show() => Console.WriteLine("[ad] interstitial " + adUnitId + " shown");

        public void Destroy()
        {
            if (!destroyed)
                Console.WriteLine("[ad] interstitial " + adUnitId + " removed");
            destroyed = true;
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        readonly AdSize size;
        readonly AdPosition position;
        bool destroyed;

        public BannerView(string adUnitId, AdSize size, AdPosition position) =>
            (this.adUnitId, this.size, this.position) = (adUnitId, size, position);

        public void LoadAd(AdRequest request) =>
            Console.WriteLine($"[ad] banner {adUnitId} {size.width}x{size.height} shown at {position}");

        public void Destroy()
        {
            if (!destroyed)
                Console.WriteLine("[ad] banner " + adUnitId + " removed");
            destroyed = true;
        }
    }
}
