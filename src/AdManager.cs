using UnityEngine;

/// <summary>
/// Shows rewarded videos and hands their result to the caller once.
/// </summary>
public class AdManager : Singleton<AdManager>
{
    private System.Action<bool> _onResult;

    void Awake()
    {
        // SupersonicVideo subscribes to the SDK events and reports back through EndSupersonicVideo.
        gameObject.AddComponent<SupersonicVideo>();
    }

    public void ShowRewardedVideo(System.Action<bool> onResult)
    {
        _onResult = onResult;
        Supersonic.Agent.showRewardedVideo();
    }

    /// <summary>
    /// True when the video was watched to the end or rewarded.
    /// </summary>
    public void EndSupersonicVideo(bool success)
    {
        if (_onResult != null)
        {
            System.Action<bool> onResult = _onResult;
            _onResult = null;
            onResult(success);
        }
    }
}
