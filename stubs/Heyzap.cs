// Stand-in for the Heyzap plug-in (an ad service, not its code): no network; each call prints what it did.
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int options)
        {
            Console.WriteLine("Heyzap: started");
        }
    }

    public static class HZInterstitialAd
    {
        public static void Fetch()
        {
            Console.WriteLine("Heyzap: interstitial fetched");
        }

        public static void Show()
        {
            Console.WriteLine("Heyzap: interstitial shown");
        }
    }
}
