// Stand-in for the IronSource ads SDK (IronSource.Agent, IronSourceEvents and their types):
// ads initialize; banner and interstitial load and show; a rewarded video is available after init
// and, when shown, raises opened, rewarded and closed. Callbacks come on the next frame, as the
// SDK's come after the call returns.
using System;
using System.Collections;
using UnityEngine;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
    public const string INTERSTITIAL = "interstitial";
    public const string BANNER = "banner";
}

public class IronSourceBannerSize
{
    public static readonly IronSourceBannerSize BANNER = new IronSourceBannerSize();
}

public enum IronSourceBannerPosition
{
    BOTTOM
}

public class IronSourceError
{
}

public class IronSourcePlacement
{
}

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    private bool _isRewardedVideoAvailable;

    /// <summary>
    /// The app key is ignored, and a rewarded video becomes available on the next frame if its unit
    /// was asked for; the SDK loads ads from the network first.
    /// </summary>
    public void init(string appKey, params string[] adUnits)
    {
        _isRewardedVideoAvailable = Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0;
        if (_isRewardedVideoAvailable)
        {
            IronSourceEvents.RewardedVideoAvailable();
        }
    }

    public void shouldTrackNetworkState(bool track)
    {
    }

    /// <summary>
    /// Empty here; the SDK's validateIntegration checks the integration and prints the result to
    /// the log.
    /// </summary>
    public void validateIntegration()
    {
    }

    public void setConsent(bool consent)
    {
    }

    public void onApplicationPause(bool isPaused)
    {
    }

    /// <summary>
    /// Loads always succeed in this stub, and no load-failed or show-failed event for banners or
    /// interstitials is ever raised, unlike the SDK, where loads can fail.
    /// </summary>
    public void loadBanner(IronSourceBannerSize size, IronSourceBannerPosition position)
    {
        IronSourceEvents.BannerLoaded();
    }

    public void displayBanner()
    {
        Debug.Log("IronSource: banner shown");
    }

    public void hideBanner()
    {
        Debug.Log("IronSource: banner hidden");
    }

    public void loadInterstitial()
    {
        IronSourceEvents.InterstitialReady();
    }

    public void showInterstitial()
    {
        Debug.Log("IronSource: interstitial shown");
        IronSourceEvents.InterstitialShown();
    }

    public bool isRewardedVideoAvailable()
    {
        return _isRewardedVideoAvailable;
    }

    public void showRewardedVideo()
    {
        Debug.Log("IronSource: rewarded video " + (_isRewardedVideoAvailable ? "shown" : "not available"));
        IronSourceEvents.RewardedVideoShown(_isRewardedVideoAvailable);
    }
}

/// <summary>
/// The SDK's callback receiver: its static events are raised on the next frame by a hidden object
/// that lives across scene loads.
/// </summary>
public class IronSourceEvents : MonoBehaviour
{
    public static event Action onBannerAdLoadedEvent;
    public static event Action<IronSourceError> onBannerAdLoadFailedEvent;
    public static event Action onBannerAdClickedEvent;
    public static event Action onBannerAdScreenPresentedEvent;
    public static event Action onBannerAdScreenDismissedEvent;
    public static event Action onBannerAdLeftApplicationEvent;

    public static event Action onInterstitialAdReadyEvent;
    public static event Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static event Action onInterstitialAdShowSucceededEvent;
    public static event Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static event Action onInterstitialAdClickedEvent;
    public static event Action onInterstitialAdOpenedEvent;
    public static event Action onInterstitialAdClosedEvent;

    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    private static IronSourceEvents _instance;

    internal static void RewardedVideoAvailable()
    {
        NextFrame(() => onRewardedVideoAvailabilityChangedEvent?.Invoke(true));
    }

    internal static void BannerLoaded()
    {
        NextFrame(() => onBannerAdLoadedEvent?.Invoke());
    }

    internal static void InterstitialReady()
    {
        NextFrame(() => onInterstitialAdReadyEvent?.Invoke());
    }

    internal static void InterstitialShown()
    {
        NextFrame(() =>
        {
            onInterstitialAdOpenedEvent?.Invoke();
            onInterstitialAdShowSucceededEvent?.Invoke();
            onInterstitialAdClosedEvent?.Invoke();
        });
    }

    /// <summary>
    /// All events come in the same frame, while the SDK raises them over the ad's playback.
    /// </summary>
    internal static void RewardedVideoShown(bool isAvailable)
    {
        NextFrame(() =>
        {
            if (!isAvailable)
            {
                onRewardedVideoAdShowFailedEvent?.Invoke(new IronSourceError());
                return;
            }

            onRewardedVideoAdOpenedEvent?.Invoke();
            onRewardedVideoAdStartedEvent?.Invoke();
            onRewardedVideoAdEndedEvent?.Invoke();
            onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
            onRewardedVideoAdClosedEvent?.Invoke();
        });
    }

    private static void NextFrame(Action raise)
    {
        if (_instance == null)
        {
            var go = new GameObject("IronSourceEvents");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<IronSourceEvents>();
        }

        _instance.StartCoroutine(Raise(raise));
    }

    private static IEnumerator Raise(Action raise)
    {
        yield return null;
        raise();
    }
}
