// Stand-in for the ad plug-in's manager, which can't be had here: it holds the settings that the
// admin server sends and prints what it would show.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public string mBannerID = "";
	public string mInterstitialID = "";
	public bool mPreloadInterstitial;
	public bool mOnlyMenuInterstitial;
	public bool mUseBannersAds = true;
	public bool mUseInterstitial = true;
	public bool mUseLimitedAds;
	public bool mFullVersion;
	public int mServerTime;
	public int mLimitedAdsAmount;
	public int mLimitedAdsTime;

	public void Awake() { DontDestroyOnLoad(gameObject); }

	public void Load()
	{
		Console.WriteLine("Ads: loaded banner '" + mBannerID + "' interstitial '" + mInterstitialID + "' banners " + (mUseBannersAds ? "on" : "off")
			+ " interstitials " + (mUseInterstitial ? "on" : "off") + " limited " + (mUseLimitedAds ? mLimitedAdsAmount + " per " + mLimitedAdsTime + " s" : "off")
			+ (mFullVersion ? " (full version)" : ""));
	}

	// A full-version player, or the banners setting off, gets no banner.
	public void ShowBanner()
	{
		if (!mFullVersion && mUseBannersAds)
			Console.WriteLine("Ads: banner shown");
	}

	public void HideBanner() { Console.WriteLine("Ads: banner hidden"); }

	public void RequestInterstitial(bool show) { Console.WriteLine("Ads: interstitial requested" + (show ? " and shown" : "")); }
}
