/*
 * Gives each popup type one static instance that static Open and Close calls reach. Awake stores
 * the component in a static field for each closed generic type, Start hides it, and OpenPopup and
 * ClosePopup show or hide the popup and its background while keeping the shared BasePopup.HASPOPUP
 * flag. Callbacks passed to OpenPopup are held until a button handler runs them. ConfirmPopup
 * fills in its title and message before showing, and turns off the play-ball camera's
 * ColorCorrectionCurves while it is open.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;

/// <summary>
/// Popup callbacks: close with no result, confirm with the player's answer.
/// </summary>
public delegate void OnPopupClose();
public delegate void OnPopupConfirm(bool confirm);

public class BasePopup {
	/// <summary>
	/// Any popup opening sets it and a visible popup closing clears it; it is one flag for every
	/// popup type, not a count.
	/// </summary>
	public static bool HASPOPUP = false;
}

public class BasePopup<T> : MonoBehaviour where T : MonoBehaviour {


    #region Field
    /// <summary>
    /// Because this field is static in a generic class, each T gets its own slot, so ConfirmPopup
    /// and ExitPopup do not overwrite each other. It stays null until Awake runs, and every static
    /// accessor returns quietly while it is null.
    /// </summary>
    protected static T _popup;

    public GameObject goPopup;
    public GameObject goPopupBG;

    protected OnPopupClose _closeCallback;
    protected OnPopupConfirm _confirmCallback;
    #endregion

    #region Property

    public static bool IsOpen
    {
		get
		{
			if (_popup != null)
			{
				// The cast is needed because T is only known as a MonoBehaviour, so goPopup and
				// the popup methods are reachable only through BasePopup<T>.
				BasePopup<T> popup = _popup as BasePopup<T>;
				return popup.goPopup.activeInHierarchy;
			}
			return false;
		}
    }

	#endregion

	#region Public
    public static void Open()
    {
		if (_popup != null)
		{
			BasePopup<T> popup = _popup as BasePopup<T>;
			popup.OpenPopup(null, null);
		}
    }

    public static void Close()
    {
		if (_popup != null)
		{
			BasePopup<T> popup = _popup as BasePopup<T>;
			popup.ClosePopup();
		}
    }
    #endregion

	#region UI Event
	/// <summary>
	/// GameObject가 생성되면 Awake 실행
	/// </summary>
	protected virtual void Awake()
	{
		_popup = this as T; 
	}

	protected virtual void OnDestroy()
	{
		_popup = null;
	}
	/// <summary>
	/// Init을 실행
	/// </summary>
	protected virtual void Start()
	{
		Init();
	}


	/// <summary>
	/// GameObject를 비활성화
	/// </summary>
	protected virtual void Init()
	{
		goPopup.SetActive(false);
	}
	#endregion

	#region UI internal
	protected virtual void OpenPopup(OnPopupClose close, OnPopupConfirm confirm)
	{
		_closeCallback = close;
		_confirmCallback = confirm;

		if (goPopupBG != null)
			goPopupBG.SetActive(true);

		if (goPopup != null)
        	goPopup.SetActive(true);

		BasePopup.HASPOPUP = true;
	}

	protected virtual void ClosePopup()
	{
		// The close callback runs before the objects are hidden, so it still sees the popup as
		// open.
		if (_closeCallback != null)
		{
			_closeCallback();
		}

		// The flag is cleared only when this popup was visible, so closing an already hidden popup
		// leaves the flag of another open one alone.
		if (goPopup != null && goPopup.activeInHierarchy)
		{
			BasePopup.HASPOPUP = false;
		}

        if (goPopupBG != null)
            goPopupBG.SetActive(false);

		if (goPopup != null)
        	goPopup.SetActive(false);
	}

	public virtual void OnClosePressed()
	{
		ClosePopup();
	}
	#endregion
}

public class ConfirmPopup : BasePopup<ConfirmPopup> {
    #region Field
    public Text txtTitle;
    public Text txtMsg;
    #endregion
    
    #region Public
    public static void Open(string title, string msg, OnPopupConfirm confirm)
    {
        if (_popup != null)
        {
            // The text is set before the popup is shown. The close callback is null here, so only
            // the confirm callback reports the result.
            _popup.ReloadInfo(title, msg);
            _popup.OpenPopup(null, confirm);
        }
    }
    #endregion

    #region Internal
    
    /// <summary>
    /// 확인창
    /// </summary>
    /// <param name="close"></param>
    /// <param name="confirm"></param>
    protected override void OpenPopup(OnPopupClose close, OnPopupConfirm confirm)
    {
        base.OpenPopup(close, confirm);

        var cameraPlayBall = SceneSingleton<PlaySceneManager>.Instance._playBallCamera;
        ColorCorrectionCurves ccc = cameraPlayBall.GetComponent<ColorCorrectionCurves>();

        if (ccc != null)
            ccc.enabled = false;
    }

    protected override void ClosePopup()
    {
        base.ClosePopup();

        var cameraPlayBall = SceneSingleton<PlaySceneManager>.Instance._playBallCamera;
        ColorCorrectionCurves ccc = cameraPlayBall.GetComponent<ColorCorrectionCurves>();

        if (ccc != null)
            ccc.enabled = true;
    }

    /// <summary>
    /// 띄운 대화상자의 타이틀과 내용을 지정
    /// </summary>
    /// <param name="title"></param>
    /// <param name="msg"></param>
    private void ReloadInfo(string title, string msg)
    {
        this.txtTitle.text = title;
        this.txtMsg.text = msg;
    }

    #endregion

    /// <summary>
    /// 확인 버튼
    /// </summary>
    public void OnConfirmPressed()
    {
        if (_confirmCallback != null)
        {
            _confirmCallback(true);
        }

        ClosePopup();
    }

    /// <summary>
    /// 닫기 버튼
    /// </summary>
    public override void OnClosePressed()
    {
        if (_confirmCallback != null)
        {
            _confirmCallback(false);
        }

        ClosePopup();
    }
}
