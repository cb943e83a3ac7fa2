// Stand-in for the ads, store, GDPR and analytics SDK (not the SDK itself): no service is reached.
// Ads answer at once, the store answers unpaid, and the state can be read by the host and the tests.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public interface IPurchaseDelegate
{
	void OnInitializeSuccess();
	void OnInitializeFailure(InitializationFailureReason reason);
	void OnPurchaseComplete(string productId);
	void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
	static List<IPurchaseDelegate> s_Delegates = new List<IPurchaseDelegate>();
	static bool s_Premium;

	public static bool BannerShown { get; private set; }
	public static bool GdprBannerShown { get; private set; }
	public static bool GdprSettingsShown { get; private set; }
	public static string LastAd { get; private set; } = "none";
	public static string LastStoreAnswer { get; private set; } = "none";

	public static bool IsPremium() => s_Premium;
	public static void EnablePremium() { s_Premium = true; }

	public static void ShowBanner(Action onShown) { BannerShown = !s_Premium; }
	public static void HideBanner() { BannerShown = false; }
	public static void ShowCrossPromo(Action onShown) { }
	public static void HideCrossPromo() { }

	/// <summary>No ad is shown here: the callback runs at once.</summary>
	public static void ShowInterstitial(Action onClosed) { LastAd = "interstitial"; onClosed?.Invoke(); }

	/// <summary>Set only by a test's own call: the player closes the video before its end.</summary>
	public static bool RewardedVideoRefused;

	/// <summary>The video counts as watched to its end, unless a test has it refused.</summary>
	public static void ShowRewardedVideo(Action<bool> onClosed)
	{
		LastAd = RewardedVideoRefused ? "rewarded video (refused)" : "rewarded video (watched)";
		onClosed?.Invoke(!RewardedVideoRefused);
	}

	public static void ShowGDPRBanner() { GdprBannerShown = true; }
	public static void ShowGDPRSettings() { GdprSettingsShown = true; }
	public static void RequestGdprApplicability(Action<bool> onAnswer) { onAnswer?.Invoke(true); }

	public static void OnGameStarted() { }
	public static void OnGameFinished(bool levelComplete, float score) { }
	public static void TrackCustomEvent(string name, Dictionary<string, object> data) { }
	public static void TryToShowAppRater() { }

	public static void RegisterPurchaseDelegate(IPurchaseDelegate d) { s_Delegates.Add(d); }
	public static void UnregisterPurchaseDelegate(IPurchaseDelegate d) { s_Delegates.Remove(d); }

	/// <summary>The store answers unpaid: every delegate hears that the payment was declined.</summary>
	public static void Purchase(string productId)
	{
		LastStoreAnswer = "purchase of " + productId + ": payment declined";
		foreach (var d in s_Delegates.ToArray()) d.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
	}

	/// <summary>Nothing is owned, so nothing is restored.</summary>
	public static void RestorePurchases() { LastStoreAnswer = "restore: nothing to restore"; }
}
