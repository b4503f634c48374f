/*
 * On Android, requests an AdMob interstitial at start and again whenever one is dismissed, so the
 * static OnGoogleShowInterstital usually finds one ready.
 */
using UnityEngine;

public class AdSystem : MonoBehaviour {
	void Start()
	{
		// Survives scene loads, so the dismissal handler stays subscribed between maps.
		DontDestroyOnLoad(this.gameObject);
		OnGoogleInit();
	}
	void OnEnable()
	{
		AdMobAndroidManager.interstitialDismissingScreenEvent += interstitialDismissingScreenEvent;
	}
	void OnDisable()
	{
		AdMobAndroidManager.interstitialDismissingScreenEvent -= interstitialDismissingScreenEvent;
	}
	#region Google ADs
	public static void OnGoogleInit () {
		if(Application.platform == RuntimePlatform.Android)
		{
			AdMobAndroid.setTestDevices(new string[]{
				"YOUR_TEST_DEVICE_ID",
			});
			OnGoogleLoadInterstital();
		}	
	}	
	public static void OnGoogleShowInterstital()
	{
		// Does nothing when no ad is loaded; the call is not queued.
		if(AdMobAndroid.isInterstitalReady())
		{
			AdMobAndroid.displayInterstital();
		}
	}
	public static void OnGoogleLoadInterstital()
	{
		AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
	}
	void interstitialDismissingScreenEvent()
	{

		print("asd");
		OnGoogleLoadInterstital();
	}
	#endregion
}
