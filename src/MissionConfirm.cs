/*
 * Open only stores a close callback and shows nothing. When a callback is set, OnPressed runs it,
 * plays the object's tween in reverse and deactivates the object once the reverse finishes.
 */
using UnityEngine;

public class MissionConfirm : SceneSingleton<MissionConfirm>
{
    #region Field
    private OnPopupClose _closeCallback;
    #endregion

    #region Public Method
    public static void Open(OnPopupClose closeCallback)
    {
        if (_instance != null)
            _instance.OpenPopup(closeCallback);
    }
    #endregion

    #region public method internal
    private void OpenPopup(OnPopupClose closeCallback)
    {
        _closeCallback = closeCallback;
    }
    #endregion

    #region UI Event
    public void OnPressed()
    {
        // With no callback stored, the press does nothing.
        if (_closeCallback != null)
        {
            _closeCallback();
            this.GetComponent<TweenBase>().PlayReverse((recv) =>
            {
                this.gameObject.SetActive(false);
            });
        }
    }
	#endregion
}
