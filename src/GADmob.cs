using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class GADmob : MonoBehaviour {

    public static GADmob Instance;

    BannerView bannerView;
    InterstitialAd interstitial;

    /// <summary>
    /// Loads the next interstitial as soon as one closes, so ShowImg has a fresh one to show; an
    /// interstitial shows once, so a new one is made. This request marks the simulator and one
    /// listed device as test devices.
    /// </summary>
    public void EventAdClose(object sender, EventArgs args)
    {
        print("event ad close!");
        AdRequest req = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).
        AddTestDevice("TEST_DEVICE_ID").Build();
        interstitial = new InterstitialAd("**************************");
        interstitial.OnAdClosed += EventAdClose;
        interstitial.LoadAd(req);
    }

    public void ShowImg()
    {
        interstitial.Show();
    }
    void Awake()
    {
        // Set in Awake so other scripts can reach it from their own Start.
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        interstitial = new InterstitialAd("**************************");
        interstitial.OnAdClosed += EventAdClose;

        bannerView = new BannerView("**************************", AdSize.SmartBanner, AdPosition.Bottom);

        AdRequest request = new AdRequest.Builder().Build();
        
        // Both ads share one request. The banner always loads but is shown only while the
        // AD_REMOVE key is absent.
        interstitial.LoadAd(request);
        bannerView.LoadAd(request);

        if (GData.HasKey(GData.ID.AD_REMOVE) == false)
        {
            bannerView.Show();
        }
    }

	public void Banner(bool bShow)
	{
		if (bShow == true)
		{
			bannerView.Show ();
		} else {
			bannerView.Hide ();
		}
	}
}
