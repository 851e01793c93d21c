// Service stand-in: a plain replacement for the ad service the scripts call, with no real ad and no
// network. Requests answer at once with their received event, or with the failed event and the text
// in failWith when a test sets it. Showing an interstitial sends the app to the background and back.
using System;
using UnityEngine;

namespace Prime31
{
	public enum AdMobBanner { Phone_320x50, Tablet_300x250, Tablet_468x60, Tablet_728x90, SmartBanner, SmartBannerLandscape }
	public enum AdMobLocation { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }

	public static class AdMob
	{
		public static event Action receivedAdEvent, interstitialReceivedAdEvent, interstitialPresentingScreenEvent,
			interstitialDismissingScreenEvent, interstitialLeavingApplicationEvent, rewardBasedAdReceivedEvent;
		public static event Action<string> failedToReceiveAdEvent, interstitialFailedToReceiveAdEvent, rewardBasedAdFailedEvent;
		public static event Action<string, float> rewardBasedAdRewardedUserEvent;

		/// <summary>Set by a test: every request fails with this error text.</summary>
		public static string failWith;
		public static bool bannerShown { get; private set; }
		public static bool bannerHidden { get; private set; }
		public static int requests { get; private set; }
		static bool interstitialLoaded;

		internal static void Reset()
		{
			failWith = null;
			bannerShown = bannerHidden = interstitialLoaded = false;
			requests = 0;
		}

		static void Answer(Action received, Action<string> failed)
		{
			requests++;
			if (failWith == null) received?.Invoke();
			else failed?.Invoke(failWith);
		}

		public static void createBanner(string androidAdUnitId, string iosAdUnitId, AdMobBanner type, AdMobLocation location)
		{
			bannerShown = failWith == null;
			Answer(receivedAdEvent, failedToReceiveAdEvent);
		}

		public static void hideBanner(bool shouldHide) => bannerHidden = shouldHide;
		public static void destroyBanner() => bannerShown = false;

		public static void requestInterstitial(string androidAdUnitId, string iosAdUnitId)
		{
			interstitialLoaded = failWith == null;
			Answer(interstitialReceivedAdEvent, interstitialFailedToReceiveAdEvent);
		}

		public static bool isInterstitialReady() => interstitialLoaded;

		public static void displayInterstitial()
		{
			if (!interstitialLoaded) return;
			interstitialLoaded = false;
			interstitialPresentingScreenEvent?.Invoke();
			Host.ApplicationPause(true);
			Host.ApplicationPause(false);
			interstitialDismissingScreenEvent?.Invoke();
		}

		public static void requestRewardBasedAd(string androidAdUnitId, string iosAdUnitId) => Answer(rewardBasedAdReceivedEvent, rewardBasedAdFailedEvent);
		public static void showRewardBasedAd() => rewardBasedAdRewardedUserEvent?.Invoke("life", 1);
	}
}
