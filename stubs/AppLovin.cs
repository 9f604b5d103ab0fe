// Stand-in for the AppLovin plug-in (an ad service, not its code): no network; each call prints
// what it did, and a preloaded interstitial is used up when shown.
using System;

public static class AppLovin
{
    static bool preloaded;

    public static void SetSdkKey(string sdkKey)
    {
        Console.WriteLine("AppLovin: key set");
    }

    public static void InitializeSdk()
    {
        Console.WriteLine("AppLovin: started");
    }

    public static void PreloadInterstitial()
    {
        preloaded = true;
        Console.WriteLine("AppLovin: interstitial preloaded");
    }

    public static bool IsPreloadedInterstitialVideo() => preloaded;

    public static void ShowInterstitial()
    {
        preloaded = false;
        Console.WriteLine("AppLovin: interstitial shown");
    }
}
