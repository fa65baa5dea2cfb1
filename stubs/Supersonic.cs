// Stand-in for the Supersonic rewarded-video ad SDK: no real ad; the host raises the events as the native SDK would (not the SDK's code).
using System;

public class SupersonicError
{
    readonly string _description;
    public SupersonicError(string description) { _description = description; }
}

public class SupersonicPlacement
{
    readonly string _name;
    public SupersonicPlacement(string name) { _name = name; }
}

public static class SupersonicEvents
{
    public static event Action onRewardedVideoInitSuccessEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;
    public static event Action onVideoStartEvent;
    public static event Action onVideoEndEvent;

    #region Host side
    public static void RaiseRewardedVideoInitSuccess() { onRewardedVideoInitSuccessEvent?.Invoke(); }
    public static void RaiseRewardedVideoInitFail(string description) { onRewardedVideoInitFailEvent?.Invoke(new SupersonicError(description)); }
    public static void RaiseRewardedVideoAdOpened() { onRewardedVideoAdOpenedEvent?.Invoke(); }
    public static void RaiseRewardedVideoAdRewarded(string placementName) { onRewardedVideoAdRewardedEvent?.Invoke(new SupersonicPlacement(placementName)); }
    public static void RaiseRewardedVideoAdClosed() { onRewardedVideoAdClosedEvent?.Invoke(); }
    public static void RaiseVideoAvailabilityChanged(bool available) { onVideoAvailabilityChangedEvent?.Invoke(available); }
    public static void RaiseVideoStart() { onVideoStartEvent?.Invoke(); }
    public static void RaiseVideoEnd() { onVideoEndEvent?.Invoke(); }

    internal static void Clear()
    {
        onRewardedVideoInitSuccessEvent = null;
        onRewardedVideoInitFailEvent = null;
        onRewardedVideoAdOpenedEvent = null;
        onRewardedVideoAdRewardedEvent = null;
        onRewardedVideoAdClosedEvent = null;
        onVideoAvailabilityChangedEvent = null;
        onVideoStartEvent = null;
        onVideoEndEvent = null;
    }
    #endregion
}

public class Supersonic
{
    static readonly Supersonic _agent = new Supersonic();
    public static Supersonic Agent { get { return _agent; } }

    // How many rewarded videos were asked for.
    public int ShownVideos { get; internal set; }

    /// <summary>
    /// No ad plays, unlike the real SDK: only the opened and start events fire, synchronously
    /// inside this call, and reward, end and close come only when the host raises them.
    /// </summary>
    public void showRewardedVideo()
    {
        ShownVideos++;
        SupersonicEvents.RaiseRewardedVideoAdOpened();
        SupersonicEvents.RaiseVideoStart();
    }
}
