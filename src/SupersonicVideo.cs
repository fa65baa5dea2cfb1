/*
 * Listens to the rewarded-video ad events and tells AdManager when an ad is over and whether it
 * counted as watched. Handlers are added in OnEnable and removed in OnDisable, so they run only
 * while this component is enabled. _videoEndSuccessfully is cleared when playback starts, set when
 * playback ends or a reward is granted, and read when the ad closes.
 */
using UnityEngine;

public class SupersonicVideo : MonoBehaviour {
	private bool _videoEndSuccessfully;
	
	void OnEnable()
	{
		SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
		SupersonicEvents.onVideoStartEvent += VideoStartEvent;
		SupersonicEvents.onVideoEndEvent += VideoEndEvent;
	}

	void OnDisable()
	{
		SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
		SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
		SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
		SupersonicEvents.onVideoEndEvent -= VideoEndEvent;
	}
	
	//Invoked when SDK initialization finishes  successfully
	void RewardedVideoInitSuccessEvent()
	{
		Debug.Log("SupersonicVideo RewardedVideoInitSuccessEvent");
	}
	//Invoked when SDK initialization fails
	void RewardedVideoInitFailEvent(SupersonicError error)
	{
		Debug.Log("Init rewarded video error " );

		// A failed initialisation ends the ad flow at once and reports it as not watched.
		Singleton<AdManager>.Instance.EndSupersonicVideo(false);	//스킵이 불가능하게
	}
	//Invoked when the ad is opened
	void RewardedVideoAdOpenedEvent()
	{
		Debug.Log("SupersonicVideo RewardedVideoAdOpenedEvent");
	}
	//Invoked when the ad is closed
	void RewardedVideoAdClosedEvent()
	{
		Debug.Log("SupersonicVideo RewardedVideoAdClosedEvent");

		// If an ad closes without a start event, the value left over from the previous ad is what
		// gets reported.
		Singleton<AdManager>.Instance.EndSupersonicVideo(_videoEndSuccessfully);	//플레이한걸로 검사
	}
	void VideoAvailabilityChangedEvent(bool available)
	{
	}
	//Invoked when video ad starts playing
	void VideoStartEvent()
	{
		_videoEndSuccessfully = false;
		Debug.Log("SupersonicVideo VideoStartEvent");
	}
	//Invoked when video ad finishes playing
	void VideoEndEvent()
	{
		_videoEndSuccessfully = true;
		Debug.Log("SupersonicVideo VideoEndEvent");
	}
	void RewardedVideoAdRewardedEvent(SupersonicPlacement placement)
	{
		Debug.Log("SupersonicVideo RewardedVideoAdRewardedEvent");
		// The reward event also counts as watched, whether or not the end event arrives.
		_videoEndSuccessfully = true;
	}
}
