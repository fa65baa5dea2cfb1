/*
 * Runs the gem-box draw screen. Open stores a close callback and fades the panel in with the box
 * idle; a box press plays the opening shake and flash, then grants a random domino skin for 50
 * diamonds, saves it and shows its texture and face. Coroutines order these steps with fixed
 * waits, and the panel objects switch 0.3 seconds after each fader flash starts. The use-this-skin
 * toggle only takes effect when the player leaves through Back or Get More.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class GachaPanel : SceneSingleton<GachaPanel>
{
	#region Field
	public GameObject goPanel;
	public GameObject goBackButton;
	public GameObject goShareButton;
	public GameObject goGachaIdle;
	public GameObject goGachaOpen;
	public GameObject goGachaOpenText;
	public GameObject goResult;
	public Text txtResult;
	public Text txtgemCnt;
	public GameObject goGetMore;
	public GameObject goResultDomino;
	public GameObject goResultFace;
	public GameObject goUseThisDominoCheckMark;

	/// <summary>
	/// Each RunOpen resets this to false, so a checked box does not carry over to the next draw.
	/// </summary>
	private bool _isUseThisDominoSkin = false;

	private int _currentDominoSkinId = -1;
    protected OnPopupClose _closeCallback;
    #endregion

	#region Property
	public static bool IsOpen
	{
		get
		{
			if (_instance != null && _instance.goPanel.activeInHierarchy) return true;
            return false;
		}
	}
	#endregion

	#region Public Method
	/// <param name="cbClose"></param>
    public static void Open(OnPopupClose cbClose)
    {
		if (_instance != null) _instance.OpenPanel(cbClose);
    }

    public static void Close()
    {
		if (_instance != null) _instance.ClosePanel();
    }
	#endregion

	#region Public Method Internal
	/// <summary>
	/// 인스턴스 초기화
	/// </summary>
	/// <param name="cbClose"></param>
	private void OpenPanel(OnPopupClose cbClose)
    {
		_closeCallback = cbClose;
        StartCoroutine(RunOpen());
    }
    /// <summary>
    /// 인스턴스 초기화
    /// </summary>
    /// <returns></returns>
    IEnumerator RunOpen()
	{
		Singleton<GameController>.Instance.DefaultFaderFlash(Color.black, 0.3f, 0.6f);
		yield return new WaitForSeconds(0.3f);

        goUseThisDominoCheckMark.SetActive(false);
        _isUseThisDominoSkin = false;
        _currentDominoSkinId = -1;
        
        goPanel.SetActive(true);
		goGachaIdle.SetActive(true);
		goBackButton.SetActive(false);
		goShareButton.SetActive(false);	
		goResult.SetActive(false);
		goGachaOpenText.SetActive(true);

		txtgemCnt.text = "x" + Singleton<GameController>.Instance.UserDiamondCount.ToString();
	}

	private void ClosePanel()
    {
        // The callback runs at once, before the fade-out coroutine hides the panel 0.3 seconds
        // later.
        if (_closeCallback != null )
        {
            _closeCallback();
        }
        StartCoroutine(RunClose());
    }

	/// <summary>
	/// 패널 닫기
	/// </summary>
	/// <returns></returns>
	IEnumerator RunClose()
    {
        Singleton<GameController>.Instance.DefaultFaderFlash(Color.black, 0.3f, 0.6f);
        yield return new WaitForSeconds(0.3f);

        SoundManager.PlayButtonPressed(0);

        goPanel.SetActive(false);
        goGachaIdle.SetActive(false);
        goGachaOpen.SetActive(false);
        goGachaOpenText.SetActive(false);
 		goResult.SetActive(false);
	}
    #endregion

	#region UI Event
	public void OnBoxPressed()
	{
		SoundManager.PlayButtonPressed(0);
		
		// Acting only while the idle box is shown means repeated presses during the opening start
		// only one draw.
		if(goGachaIdle.activeInHierarchy)
		{
			goGachaIdle.SetActive(false);
			goGachaOpen.SetActive(true);

            SoundManager.GachaOpen();

            StartCoroutine(OpenResult());
		}
	}

	/// <summary>
	/// 패널의 모션 애니메이션
	/// </summary>
	/// <returns></returns>
	IEnumerator OpenResult()
	{
		yield return new WaitForSeconds(1.5f);

		// DOTween shake of the anchored position: 0.7 seconds, strength 75, vibrato 25, randomness
		// 90, no snapping, fading out.
		goPanel.GetComponent<RectTransform>().DOShakeAnchorPos(0.7f, 75.0f, 25, 90, false, true);
		var twOpen = goGachaOpen.GetComponent<TweenBase>();

		if(twOpen != null) twOpen.Play(null);

		Singleton<GameController>.Instance.DefaultFaderFlash(Color.white, 0.7f, 1.5f);
		
		yield return new WaitForSeconds(0.7f);

		goBackButton.SetActive(true);
		goShareButton.SetActive(true);
		
		goGachaOpen.SetActive(false);
		goGachaOpenText.SetActive(false);
        goResult.SetActive(true);

		SetDominiSkin();

		// Tween on
		TweenBase[] tweens = goResult.GetComponentsInChildren<TweenBase>();
		foreach (TweenBase tw in tweens)
        {
            tw.Play(null);
        }

        // SetDominiSkin has already taken the 50-diamond charge, so Get More appears only if
        // another draw is still affordable. For example, 120 diamonds before the draw leaves 70
        // and shows it, while 90 leaves 40 and hides it.
        if (Singleton<GameController>.Instance.UserDiamondCount < 50)
        {
            goGetMore.SetActive(false);
        }
        else
        {
            goGetMore.SetActive(true);
        }

        SoundManager.UnlockDomino();
	}


	/// <summary>
	/// 도미노 스킨이 다를 경우, 새로 만들어진 도미노스킨을 등록시켜줌
	/// </summary>
	private void SetDominiSkin()
	{
        // Random.Range with ints excludes its maximum, so with 6 entries in the dictionary the id
        // is drawn from 1 to 4. An id that is not a key falls back to 0.
        _currentDominoSkinId = Random.Range(1, Singleton<GameController>.Instance.DominoSkinNameDictionary.Count - 1);

        if (!Singleton<GameController>.Instance.DominoSkinNameDictionary.ContainsKey(_currentDominoSkinId))
            _currentDominoSkinId = 0;

        string sDominoSkinName = Singleton<GameController>.Instance.DominoSkinNameDictionary[_currentDominoSkinId];
        
		string sDominoFileName = "domino_" + _currentDominoSkinId.ToString();

		txtResult.text = string.Format("{0} IS HERE!", sDominoSkinName);
		// A skin already owned is not added twice, but the diamonds are still deducted.
		if (!Singleton<GameController>.Instance.UserDominoSkinList.Contains(_currentDominoSkinId))
			Singleton<GameController>.Instance.UserDominoSkinList.Add(_currentDominoSkinId);
		Singleton<GameController>.Instance.UserDiamondCount -= 50;
		txtgemCnt.text = "x" + Singleton<GameController>.Instance.UserDiamondCount.ToString();

		Singleton<GameController>.Instance.SetUserData();
		
		Singleton<SocialManager>.Instance.AchieveCollectSkin();

		Texture tex = Resources.Load("Image/3_StagePlay/DominoTexture/" + sDominoFileName) as Texture;
		goResultDomino.GetComponentInChildren<Renderer>().material.mainTexture = tex;

		string sPrefeb_Face = string.Format("Prefab/Face/face_{0}", _currentDominoSkinId.ToString());
        // Any ArgumentException thrown while adding the face is caught below and logged with the
        // prefab path, so the result is shown without a face.
        try
        {
            // Destroying the previous face keeps a single face under goResultFace across repeated
            // draws from Get More.
            if(_faceObj != null)
            {
                Destroy(_faceObj);
            }
            _faceObj = Util.AddChild(goResultFace, Resources.Load<GameObject>(sPrefeb_Face));
        }
        catch(System.ArgumentException)
        {
            Debug.LogFormat("{0} is not found", sPrefeb_Face);
        }
    }

    private GameObject _faceObj = null;

	public void OnGetMorePressed()
    {
        if (_isUseThisDominoSkin)
            UseCurrentDominoAsActiveSkin();

        // Reopening runs RunOpen again, which resets the check mark and shows the idle box for a
        // new draw with the same close callback.
        OpenPanel(_closeCallback);
	}

	public void OnBackPressed()
	{
        if (_isUseThisDominoSkin)
            UseCurrentDominoAsActiveSkin();

        ClosePanel();
	}

	public void UseCurrentDominoAsActiveSkin()
	{
        // This is applied only from Back or Get More when the check mark is on, and SetUserData
        // saves the choice at once.
        Singleton<GameController>.Instance.UserActiveDominoSkinId = _currentDominoSkinId;
        Singleton<GameController>.Instance.SetUserData();
	}

	public void OnUseThisDominoPressed()
	{
		_isUseThisDominoSkin = !_isUseThisDominoSkin;
		goUseThisDominoCheckMark.SetActive(_isUseThisDominoSkin);
	}
	#endregion

}
