using System;

public static class IronSourceHelper
{
    // Ad rewards left today, as the backend counts them
    public static int AdRewardsAvailable { get; set; }

    public static bool IsRewardedVideoAvailable
    {
        get { return AdRewardsAvailable > 0 && IronSource.Agent.isRewardedVideoAvailable(); }
    }

    public static bool IsOfferWallAvailable
    {
        get { return IronSource.Agent.isOfferwallAvailable(); }
    }

    // The handler of the video shown last, until it rewards or another video replaces it
    static Action<IronSourcePlacement> rewarded;

    public static void PlayAdRewardVideo(Action onRewarded)
    {
        if (!IsRewardedVideoAvailable)
        {
            return;
        }

        IronSourceEvents.onRewardedVideoAdRewardedEvent -= rewarded;
        rewarded = placement =>
        {
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= rewarded;
            AdRewardsAvailable--;
            onRewarded?.Invoke();
        };
        IronSourceEvents.onRewardedVideoAdRewardedEvent += rewarded;
        IronSource.Agent.showRewardedVideo();
    }
}
