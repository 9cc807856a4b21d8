/*
 * Fetches ad configuration once at startup and applies it to the AdManager object in the scene.
 * Start keeps this object across scene loads, finds Preferences, and begins the request. A
 * coroutine waits for the response and hands the split text to Load. Load copies recognised
 * key/value pairs into AdManager fields, copies the full-version flag from Preferences, and
 * finally calls AdManager.Load.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ServerData : MonoBehaviour
{
	Preferences mPreferences;
	public string mDataUrl = "https://www.apps.example/admin/getData.php?id=2";

	public virtual void Start()
	{
		DontDestroyOnLoad(this);
		mPreferences = ((Preferences)GameObject.Find("Preferences").GetComponent(typeof(Preferences)));
		GetAdsFlag();
	}
	void GetAdsFlag()
	{
		WWW request = new WWW(mDataUrl);
		StartCoroutine(GetAdsFlagCoroutine(request));
	}
	IEnumerator GetAdsFlagCoroutine(WWW request)
	{
		yield return request;
		string[] separator = new string[]{"-:-"};
		// Entries are separated by "-:-" and each entry splits into key and value on "-;-". For
		// example, "bannerID-;-abc-:-useBanners-;-on" sets the banner ID to "abc" and enables
		// banners.
		string[] adsData = request.text.Split(separator, System.StringSplitOptions.None);
		Load(adsData);

	}
	void Load(string[] data)
	{
		AdManager a = (AdManager)GameObject.Find("AdManager").GetComponent(typeof(AdManager));
		{
			for(int i = 0; (i < data.Length); i++)
			{
				string[] separator = new string[]{"-;-"};
				string[] entry = data[i].Split(separator, System.StringSplitOptions.None);
				// Entries without a separator are skipped. An empty response yields one such
				// entry, so nothing is set, but AdManager.Load still runs with its current values.
				if((entry.Length < 2))
				{
					continue;
				}
				int parsed = 0;
				if((entry[0] == "bannerID"))
				{
					a.mBannerID = entry[1];
				}
				if((entry[0] == "interstitialID"))
				{
					a.mInterstitialID = entry[1];
				}
				if((entry[0] == "preloadInterstitial"))
				{
					// A flag becomes true only for the exact value "on". Any other value,
					// including "On", sets it to false.
					a.mPreloadInterstitial = (entry[1] == "on");
				}
				if((entry[0] == "onlyMenuInterstitial"))
				{
					a.mOnlyMenuInterstitial = (entry[1] == "on");
				}
				if((entry[0] == "useBanners"))
				{
					a.mUseBannersAds = (entry[1] == "on");
				}
				if((entry[0] == "useInterstitials"))
				{
					a.mUseInterstitial = (entry[1] == "on");
				}
				if((entry[0] == "useLimitedAds"))
				{
					a.mUseLimitedAds = (entry[1] == "on");
				}
				// Numeric keys are assigned only when TryParse succeeds, so a malformed number
				// leaves the field as it was.
				if((entry[0] == "serverTime") && System.Int32.TryParse(entry[1], out parsed))
				{
					a.mServerTime = parsed;
				}
				if((entry[0] == "limitedAdsAmount") && System.Int32.TryParse(entry[1], out parsed))
				{
					a.mLimitedAdsAmount = parsed;
				}
				if((entry[0] == "limitedAdsTime") && System.Int32.TryParse(entry[1], out parsed))
				{
					a.mLimitedAdsTime = parsed;
				}
			}
		}
		a.mFullVersion = mPreferences.isFullVersion();
		a.Load();
	}
}
