// Stand-in for the ironSource ad SDK: not ironSource, only what the game calls; no offer wall and no rewarded video are ever available.
using System;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    public bool isRewardedVideoAvailable()
    {
        return false;
    }

    public void showRewardedVideo()
    {
    }

    public bool isOfferwallAvailable()
    {
        return false;
    }

    public void showOfferwall()
    {
    }
}

public class IronSourcePlacement
{
}

// Nothing is ever available, so no event is ever raised.
public static class IronSourceEvents
{
    public static event Action<bool> onOfferwallAvailableEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
}
