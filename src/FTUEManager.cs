using UnityEngine;
using UnityEngine.UI;

public class FTUEManager : SceneSingleton<FTUEManager> {

    /// <summary>
    ///  순서대로 배치된 ftue 스테이지 오브젝트
    /// </summary>
    public GameObject[] goFTUEStages;

    /// <summary>
    /// goFTUEStages 에서 role index 선택
    /// </summary>
    private GameObject _selectedFTUE;

    /// <summary>
    /// 회전 인디케이셔 활성 비활성
    /// </summary>
    private bool _hideRotateIndicator;

    /// <summary>
    /// 현재 스테이지
    /// </summary>
    private int _stageIndex;

    #region Public Methods
    /// <summary>
    /// 매개변수에 따른 인스턴스 값 초기화, 스테이지 값 수정
    /// </summary>
    /// <param name="stage">stage index (1~7)</param>
    /// <param name="dominoCnt">domino count (0 ~ 6)</param>
    public static void Reload(int stage, int dominoCnt = 0)
    {
        if (SceneSingleton<FTUEManager>._instance != null)
            SceneSingleton<FTUEManager>._instance.ReloadInfo(stage, dominoCnt);
    }

    /// <summary>
    /// _selectedFTUE가 있을때 true 아닐때 false
    /// </summary>
    public static bool IsActive
    {
        get
        {
            if (_instance != null && _instance._selectedFTUE != null)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// ftue 일시 정지
    /// </summary>
    public static void Pause()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// ftue 재실행
    /// </summary>
    public static void Resume()
    {
        if (_instance != null)
            _instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// 회전 기능 활성 비활성 화
    /// </summary>
    public static bool HideRotateIndicator
    {
        get
        {
            if (_instance != null)
                return _instance._hideRotateIndicator;
            else
                return false;
        }
    }
    #endregion

    #region Public Methods Internal
    /// <summary>
    /// ftue 스테이지를 선택후 선택한 게임 오브젝트 활성 비활성
    /// </summary>
    /// <param name="stageIndex"></param>
    /// <param name="dominoCnt"></param>
    private void ReloadInfo(int stageIndex, int dominoCnt)
    {
        _stageIndex = stageIndex;

        // Stages above 7 have no tutorial: the current guide is hidden and cleared, and nothing
        // else changes.
        if (stageIndex > 7)
        {
            if (_selectedFTUE != null)
            {
                _selectedFTUE.SetActive(false);
                _selectedFTUE = null;
            }
            return;
        }


        // 텍스트 컴포넌트 활성화
        if (_selectedFTUE != null)
        {
            // Texts in the currently shown guide are refreshed and re-enabled before any stage
            // change is applied.
            Text[] texts = _selectedFTUE.GetComponentsInChildren <Text>();

            foreach (Text text in texts)
            {
                text.FontTextureChanged();
                text.enabled = true;
            }
        }

        // Only domino counts 0, 3 and 5 can change the guide; other counts keep the current one as
        // is.
        if (dominoCnt != 0 && dominoCnt != 3 && dominoCnt != 5)
            return;

        // Re-activates the manager in case Pause disabled it.
        SceneSingleton<FTUEManager>._instance.gameObject.SetActive(true);

        _hideRotateIndicator = false;

        bool bForward = false;

        if (stageIndex == 1 && dominoCnt == 0)
        {
            _selectedFTUE = goFTUEStages[0];
            _hideRotateIndicator = true;

        }
        else if (stageIndex == 1 && dominoCnt == 3)
        {
            // Same guide as count 0, but bForward asks its tween to play in reverse if it already
            // ran forward.
            _selectedFTUE = goFTUEStages[0];
            _hideRotateIndicator = true;
            bForward = true;
        }

        else if (stageIndex == 1 && dominoCnt == 5)
        {
            _selectedFTUE = goFTUEStages[1];
            _hideRotateIndicator = true;
        }

        else if (stageIndex == 2)
        {
            // Stage 2 with a non-zero count returns early, leaving the previous guide visible.
            if (dominoCnt == 0)
                _selectedFTUE = goFTUEStages[2];
            else
                return;
        }

        else if (stageIndex == 7 && dominoCnt == 0)
        {
            if (dominoCnt == 0)
                _selectedFTUE = goFTUEStages[3];
            else
                return;
        }
        else if (stageIndex == 3 || stageIndex == 4 || stageIndex == 5 || stageIndex == 6)
        {
            // Stages 3 to 6 clear the selection, so every guide is switched off below and IsActive
            // becomes false.
            _selectedFTUE = null;
        }

        // off 
        foreach (GameObject gFTUE in goFTUEStages)
            gFTUE.SetActive(false);

        // 선택된 튜토리얼이 있을때
        if (_selectedFTUE != null)
        {
            // tutorial on
            _selectedFTUE.SetActive(true);

            TweenBase twBase = _selectedFTUE.GetComponent<TweenBase>();

            if (twBase != null)
            {
                // A guide tween that already played forward restarts only when reversing is
                // requested; otherwise it is left as is.
                if (twBase.Forwarded && bForward)
                {
                    twBase.PlayReverse( null );
                }
                else if(twBase.Forwarded == false)
                {
                    twBase.Play(null);
                }
            }
        }
    }
    #endregion

	#region UI Event
    public void OnDominoTabPressed()
    {

    }

    public void OnDominoTabReleased()
    {

    }
    #endregion
}
