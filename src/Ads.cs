/*
 * Sets up Appodeal interstitial and rewarded video ads and shows them from UI actions, deferring
 * until an ad is loaded. Requests only raise a flag; Update polls Appodeal each frame and shows
 * the ad once it reports loaded, clearing the flag so it is shown once. Interstitial requests are
 * skipped when the stored "ads" preference equals a fixed value. A finished rewarded video credits
 * 3000 money into the JSON kept under the "Settings" preference.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
public class Ads : MonoBehaviour, IRewardedVideoAdListener
{
	GameObject LoadingAward;
	private string appKey = "YOUR_APPODEAL_APP_KEY";
	bool reward = false;
	bool ads_show = false;
	private JSONObject jsonSettings;
	
	void Awake(){
		Init();
	}
	public void Init()
	{
		Appodeal.disableLocationPermissionCheck();
		Appodeal.setTesting(false);
		int adTypes = Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO;
		Appodeal.initialize(appKey, adTypes);
		
		// Registers this component so Appodeal calls the onRewardedVideo methods below.
		Appodeal.setRewardedVideoCallbacks(this);

		// The LoadingAward indicator is looked up once and hidden; it is shown while a rewarded
		// video is awaited.
		if(GameObject.Find("LoadingAward")){
			LoadingAward = GameObject.Find("LoadingAward");
			LoadingAward.SetActive(false);
		}
	}
	public void showInterstitial()
	{
		if(PlayerPrefs.GetString("ads") != "a4154f72f7d8f423d3a1c14ed15df551"){
			Appodeal.show(Appodeal.INTERSTITIAL, "interstitial_button_click");
		}
	}
	
	public void showSkippableVideo()
	{
		if(PlayerPrefs.GetString("ads") != "a4154f72f7d8f423d3a1c14ed15df551")
			Appodeal.show(Appodeal.SKIPPABLE_VIDEO, "skippable_video_button_click");
	}

	public void showRewardedVideo()
	{
		// Only shows the loader and marks the request; Update does the showing once the video is
		// loaded.
		LoadingAward.SetActive(true);
		reward = true;
	}
	void Update(){

		if(reward){
			if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO)) {
				reward = false;
				LoadingAward.SetActive(false);
				Appodeal.show(Appodeal.REWARDED_VIDEO);
			}
		}
		if(ads_show){
			if (Appodeal.isLoaded(Appodeal.INTERSTITIAL)) {
				ads_show = false;
				Appodeal.show(Appodeal.INTERSTITIAL);
			}
		}
	}



	public void showBanner()
	{
		AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.BANNER_BOTTOM, "banner_button_click");
	}
	public void showInterstitialOrVideo()
	{
		if(PlayerPrefs.GetString("ads") != "a4154f72f7d8f423d3a1c14ed15df551")
			ads_show = true;
	}

	public void hideBanner()
	{
		AppodealAds.Unity.Api.Appodeal.hide(AppodealAds.Unity.Api.Appodeal.BANNER);
	}

	public void onRewardedVideoLoaded()
	{
		Debug.Log("Rewarded Video loaded");
	}

	public void onRewardedVideoFailedToLoad()
	{
		Debug.Log("Rewarded Video failed");
	}

	public void onRewardedVideoShown()
	{
		Debug.Log("Rewarded Video opened");
	}

	public void onRewardedVideoClosed()
	{
		Debug.Log("Rewarded Video closed");
	}

	public void onRewardedVideoFinished(int amount, string name)
	{
		GetReward();
	}
	public void GetReward(){
		AndroidMessage.Create("" + Lang.mess["get_award_ads_title"],"" + Lang.mess["get_award_ads_text"] + ": 3000 " + Lang.mess["monet"]);
		jsonSettings = new JSONObject( PlayerPrefs.GetString("Settings") );
		// Money is stored as a quoted string in the JSON, so quotes are stripped before parsing;
		// for example "1200" becomes 1200 and is saved back as "4200".
		int money = int.Parse(jsonSettings != null ? jsonSettings ["settings"] ["save"] ["money"].ToString().Replace("\"","") : "0"); 
		money = money + 3000;
		jsonSettings["settings"]["save"].SetField("money", ""+money);
		PlayerPrefs.SetString ("Settings", jsonSettings.Print(false));
		GameObject.Find("BalanceText").GetComponent<Text>().text = jsonSettings != null ? jsonSettings ["settings"] ["save"] ["money"].ToString().Replace("\"","") : "0";
	}
}
