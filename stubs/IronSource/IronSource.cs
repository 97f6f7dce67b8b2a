// Stand-in for the IronSource ads SDK: no ads are ever available, so no video shows and no event is raised.
using System;
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    public void init(string appKey) { }

    public void setUserId(string userId) { }

    public void validateIntegration() { }

    public void onApplicationPause(bool isPaused) { }

    public void showRewardedVideo() { }
}

public class IronSourceEvents : MonoBehaviour
{
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
}

public class IronSourcePlacement
{
}

public class IronSourceError
{
}
