// Stand-in for the AdMob plug-in (an ad service, not its code): no network; each call prints what it did.
using System;

namespace admob
{
    public enum AdSize
    {
        Banner
    }

    public enum AdPosition
    {
        TOP_LEFT
    }

    public class Admob
    {
        static Admob instance;

        public static Admob Instance() => instance ??= new Admob();

        public void initAdmob(string interstitialId, string bannerId)
        {
            Console.WriteLine("AdMob: started");
        }

        public void loadInterstitial()
        {
            Console.WriteLine("AdMob: interstitial loaded");
        }

        public void showBannerRelative(AdSize size, AdPosition position, int marginY, string instanceName)
        {
            Console.WriteLine($"AdMob: {size} banner shown at {position}");
        }

        public void showInterstitial()
        {
            Console.WriteLine("AdMob: interstitial shown");
        }
    }
}
