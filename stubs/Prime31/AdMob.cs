// Stand-in for the AdMob Android plug-in: no ad service is reached. A banner is shown or removed,
// a requested interstitial is received and ready, and a shown one is printed.
using System;
using Prime31;

public enum AdMobAndroidAd
{
    smartBanner
}

public enum AdMobAdPlacement
{
    BottomCenter
}

public static class AdMobAndroid
{
    /// <summary>
    /// The publisher id is ignored here and nothing is started.
    /// </summary>
    public static void init(string publisherId)
    {
    }

    public static void setTestDevices(string[] testDeviceIds)
    {
    }

    /// <summary>
    /// Every banner here is received a frame later; this stub never raises failedToReceiveAdEvent,
    /// where the real service can fail to fill one.
    /// </summary>
    public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
    {
        Device.Current.bannerShown = true;
        Console.WriteLine("[ad] " + type + " banner shown at " + placement);
        Device.Later(() => AdMobAndroidManager.receivedAdEvent?.Invoke());
    }

    public static void destroyBanner()
    {
        if (!Device.Current.bannerShown)
            return;
        Device.Current.bannerShown = false;
        Console.WriteLine("[ad] banner removed");
    }

    public static void requestInterstital(string adUnitId)
    {
        Device device = Device.Current;
        Device.Later(() =>
        {
            device.interstitialReady = true;
            AdMobAndroidManager.interstitialReceivedAdEvent?.Invoke();
        });
    }

    public static bool isInterstitalReady()
    {
        return Device.Current.interstitialReady;
    }

    public static void displayInterstital()
    {
        if (!Device.Current.interstitialReady)
            return;
        Device.Current.interstitialReady = false;
        Console.WriteLine("[ad] interstitial shown");
        Device.Later(() => AdMobAndroidManager.interstitialPresentingScreenEvent?.Invoke());
    }
}

public static class AdMobAndroidManager
{
    public static Action dismissingScreenEvent;
    public static Action<string> failedToReceiveAdEvent;
    public static Action leavingApplicationEvent;
    public static Action presentingScreenEvent;
    public static Action receivedAdEvent;
    public static Action interstitialDismissingScreenEvent;
    public static Action<string> interstitialFailedToReceiveAdEvent;
    public static Action interstitialLeavingApplicationEvent;
    public static Action interstitialPresentingScreenEvent;
    public static Action interstitialReceivedAdEvent;
}
