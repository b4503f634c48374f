// Stand-ins for Prime31's ad and sign-in plug-ins (AdMobAndroid, AdMobAndroidManager,
// PlayGameServices): no ad or Google Play service is reached; a requested interstitial is ready at
// once and, when shown, is dismissed at once; achievement steps are added up per id.
using System;
using System.Collections.Generic;

public static class AdMobAndroidManager
{
	public static event Action interstitialDismissingScreenEvent;
	internal static void Dismiss() { interstitialDismissingScreenEvent?.Invoke(); }
}

public static class AdMobAndroid
{
	static bool ready;
	/// <summary>Host side: how many interstitials were shown.</summary>
	public static int shown;

	public static void setTestDevices(string[] testDevices) { }
	public static void requestInterstital(string interstitialUnitId) { ready = true; }
	public static bool isInterstitalReady() { return ready; }

	public static void displayInterstital()
	{
		if (!ready) return;
		ready = false;
		shown++;
		AdMobAndroidManager.Dismiss();
	}
}

namespace Prime31
{
	public static class PlayGameServices
	{
		/// <summary>Host side: the steps added to each achievement.</summary>
		public static Dictionary<string, int> steps = new Dictionary<string, int>();

		public static void incrementAchievement(string achievementId, int numSteps)
		{
			steps.TryGetValue(achievementId, out int s);
			steps[achievementId] = s + numSteps;
		}
	}
}
