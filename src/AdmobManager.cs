/*
 * Wraps an Android AdMob plugin in one lazily found or created Unity component. On Awake it
 * initializes the plugin with the publisher ID, registers the test devices, creates a
 * bottom-center smart banner and requests an interstitial, in that order. OnEnable and OnDisable
 * attach and detach static handlers to the plugin's events. All but one handler only log; the
 * banner's leaving-application event tries to show a ready interstitial. Banner creation and
 * interstitial loading and display are skipped once IAPManager reports the remove-ads purchase.
 */
using UnityEngine;

sealed class AdmobManager : MonoBehaviour
{
    static AdmobManager instance;

    const string publisherId = "YOUR_ADMOB_PUBLISHER_ID";
    const string topBannerId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
    const string gameoverInterstitialId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
	// Admob awaits test device IDs
    static readonly string[] TestDeviceIds = new string[]
    {
        "YOUR_TEST_DEVICE_ID"
    };

    #region Public Methods

    internal static AdmobManager Instance
    {
        get
        {
            // The lookup order is the cached field, then a scene search, then a new GameObject.
            // Adding the component runs its Awake at once, so the first access with none in the
            // scene also sets up the ads.
            if (instance != null)
                return instance;

            instance = FindObjectOfType(typeof(AdmobManager)) as AdmobManager;
            if (instance != null)
                return instance;

            var newAdmobGameObject = new GameObject("AdmobManager");
            instance = newAdmobGameObject.AddComponent<AdmobManager>();

            return instance;
        }
    }

    #endregion

    #region Event Handlers

    static void DismissingScreenEvent()
    {
        Debug.Log("dismissingScreenEvent");
    }

    static void FailedToReceiveAdEvent(string error)
    {
        Debug.Log("failedToReceiveAdEvent: " + error);
    }

    static void LeavingApplicationEvent()
    {
        // This is the non-interstitial leaving-application event. It is the only handler that acts
        // instead of logging, and it shows the preloaded interstitial if one is ready.
        DisplayInterstitialIfReady();
    }

    static void PresentingScreenEvent()
    {
        Debug.Log("presentingScreenEvent");
    }

    static void ReceivedAdEvent()
    {
        Debug.Log("receivedAdEvent");
    }

    static void InterstitialDismissingScreenEvent()
    {
        Debug.Log("interstitialDismissingScreenEvent");
    }

    static void InterstitialFailedToReceiveAdEvent(string error)
    {
        Debug.Log("interstitialFailedToReceiveAdEvent: " + error);
    }

    static void InterstitialLeavingApplicationEvent()
    {
        Debug.Log("interstitialLeavingApplicationEvent");
    }

    static void InterstitialPresentingScreenEvent()
    {
        Debug.Log("interstitialPresentingScreenEvent");
    }

    static void InterstitialReceivedAdEvent()
    {
        Debug.Log("interstitialReceivedAdEvent");
    }

    #endregion

    #region Unity Event Functions

    void Awake()
    {
        // The plugin is initialized and test devices are registered before any banner or
        // interstitial request is made.
        InitializeAdmob();
        SetTestDeviceIDs();
        CreateBanners();

        // Preloading here lets DisplayInterstitialIfReady find an ad already loaded later.
        LoadInterstitial();
    }

    void OnEnable()
    {
        // Paired with OnDisable, so the handlers stay attached only while this component is
        // enabled.
        ToggleEvents(true);
    }

    void OnDisable()
    {
        ToggleEvents(false);
    }

    #endregion

    /// <summary>
    /// The add and remove branches list the same ten handlers and must be kept in step, or a
    /// handler would stay attached after disable.
    /// </summary>
    static void ToggleEvents(bool toggle)
    {
        if (toggle)
        {
            AdMobAndroidManager.dismissingScreenEvent += DismissingScreenEvent;
            AdMobAndroidManager.failedToReceiveAdEvent += FailedToReceiveAdEvent;
            AdMobAndroidManager.leavingApplicationEvent += LeavingApplicationEvent;
            AdMobAndroidManager.presentingScreenEvent += PresentingScreenEvent;
            AdMobAndroidManager.receivedAdEvent += ReceivedAdEvent;
            AdMobAndroidManager.interstitialDismissingScreenEvent += InterstitialDismissingScreenEvent;
            AdMobAndroidManager.interstitialFailedToReceiveAdEvent += InterstitialFailedToReceiveAdEvent;
            AdMobAndroidManager.interstitialLeavingApplicationEvent += InterstitialLeavingApplicationEvent;
            AdMobAndroidManager.interstitialPresentingScreenEvent += InterstitialPresentingScreenEvent;
            AdMobAndroidManager.interstitialReceivedAdEvent += InterstitialReceivedAdEvent;
        }
        else
        {
            AdMobAndroidManager.dismissingScreenEvent -= DismissingScreenEvent;
            AdMobAndroidManager.failedToReceiveAdEvent -= FailedToReceiveAdEvent;
            AdMobAndroidManager.leavingApplicationEvent -= LeavingApplicationEvent;
            AdMobAndroidManager.presentingScreenEvent -= PresentingScreenEvent;
            AdMobAndroidManager.receivedAdEvent -= ReceivedAdEvent;
            AdMobAndroidManager.interstitialDismissingScreenEvent -= InterstitialDismissingScreenEvent;
            AdMobAndroidManager.interstitialFailedToReceiveAdEvent -= InterstitialFailedToReceiveAdEvent;
            AdMobAndroidManager.interstitialLeavingApplicationEvent -= InterstitialLeavingApplicationEvent;
            AdMobAndroidManager.interstitialPresentingScreenEvent -= InterstitialPresentingScreenEvent;
            AdMobAndroidManager.interstitialReceivedAdEvent -= InterstitialReceivedAdEvent;
        }
    }

	// Initialize the Admob plugin
    static void InitializeAdmob()
    {
        AdMobAndroid.init(publisherId);
    }

	// Set the test device ID(s) to be used
    static void SetTestDeviceIDs()
    {
        AdMobAndroid.setTestDevices(TestDeviceIds);
    }

	// Create an instance of the banner
    static void CreateBanners()
    {
        // With ads removed, no banner is ever created, so there is nothing to destroy later.
        if (IAPManager.IsRemoveAdsPurchased)
            return;

        AdMobAndroid.createBanner(topBannerId, AdMobAndroidAd.smartBanner,
                                  AdMobAdPlacement.BottomCenter);
    }

	// Remove the banner(s) from the game
    internal static void RemoveBanners()
    {
        // This call does not check the purchase flag and destroys the banner whenever it is
        // called.
        AdMobAndroid.destroyBanner();
    }

	// Load an interstitial
    static void LoadInterstitial()
    {
        if (IAPManager.IsRemoveAdsPurchased)
            return;

        AdMobAndroid.requestInterstital(gameoverInterstitialId);
    }

	// Display an ad when it's ready
    internal static void DisplayInterstitialIfReady()
    {
        if (IAPManager.IsRemoveAdsPurchased)
            return;

        // If nothing is loaded, this returns without requesting an ad and relies on an earlier
        // LoadInterstitial.
        if (!AdMobAndroid.isInterstitalReady())
            return;
        AdMobAndroid.displayInterstital();
        // The next interstitial is requested right after one is shown, so a later call can find
        // one ready.
        LoadInterstitial();
    }
}
