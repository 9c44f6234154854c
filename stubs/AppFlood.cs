// Stand-in for the AppFlood ad SDK (an ad service, not rebuilt): each call prints what was asked;
// no ad is shown.
using System;

public static class AppFlood
{
    public const int AD_FULLSCREEN = 1;
    public static void Initialize(string appKey, string secretKey, int adType)
    {
        Console.WriteLine("AppFlood.Initialize " + appKey + " " + secretKey + " " + adType);
    }
    public static void ShowFullScreen() { Console.WriteLine("AppFlood.ShowFullScreen"); }
    public static void Destroy() { Console.WriteLine("AppFlood.Destroy"); }
}
