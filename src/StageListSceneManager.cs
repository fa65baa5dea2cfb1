/*
 * Runs the stage list screen, where stages come in groups of six and each group has a toggle.
 * Start initialises the game controller, subscribes to the stage items' static selected and
 * double-click events, draws the group toggles and reopens the group of the stage last played,
 * which a static field keeps across scene loads. Selecting a group shows one of three panels: the
 * six stage slots with thumbnails and stars, a locked panel with the star requirement, or a
 * special panel for groups past the controller's count. Picking a stage loads its mission titles
 * from XML and shows the play button, and play or a double-click loads the stage scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;

public class StageListSceneManager : MonoBehaviour
{
    public const int STAGE_GROUP_COUNT_PER_SCREEN = 6;  // 한 화면에서의 Stage Group 개수
    public const int STAGE_COUNT_PER_SCREEN = 6;        // 한 화면에서의 Stage 개수

    public GameObject _missionPanel;
    [Header("Toggle")]
    public Toggle[] _stageGroups;
    public ToggleGroup _stageToggleGroup;

    [Header("Page")]
    public GameObject _unLockedStageGroup;
    public GameObject _lockedStageGroup;

    public GameObject _unLockButton;
    public GameObject _StarRaysBacking;
    public GameObject _lockedDominos;
    public GameObject _requiredMoreStar;
    public GameObject _enoughStar;
    public ScrollRect pageGroup;
    public MissionText[] _missionTexts;
    public Text _starCountText;
    public Text _requiredStarCountText;
    public Text _requiredStartDescText;

    public MessageText _messageText;

    [Header("Play")]
    public Button playButton;

    [Header("More Games")]
    public GameObject _moreGames;
    public GameObject _grinnsButton;
    public GameObject _rainmakerButton;
    public GameObject _rainmakerAndroidButton;

    [Header("IAP")]
    public GameObject _noAdsButton;

    /// <summary>
    /// Number of the stage the play button would start. A value of 0 means none is chosen, and
    /// ClickPlayButton then does nothing.
    /// </summary>
    private int _selectedStageNumber;
    
    public GameObject[] _stages = new GameObject[STAGE_COUNT_PER_SCREEN];      // 6개의 스테이지
    /// <summary>
    /// One-based group number; arrays indexed by group use this value minus one.
    /// </summary>
    public int _currentStageGroupNumber = 1;

    /// <summary>
    /// Mission titles by zero-based mission index, filled by LoadMisson and read by SetMission.
    /// </summary>
    private string[] _missionTitle = new string[3];

    /// <summary>
    /// Static, so it outlives this scene. LoadStagePlayScene sets it and Start uses it to reopen
    /// that stage's group.
    /// </summary>
    private static int _lastStageNumber = 1;
    public static int LastStageNumber { get { return _lastStageNumber; } set { _lastStageNumber = value; } }

    void Start()
    {
        // 게임 컨트롤러 초기화
        if (!Singleton<GameController>.Instance.IsInitialized)
        {
            Singleton<GameController>.Instance.Init();
        }

        // 스테이지 선택 시
        StageListItem.SelectedEvent.AddListener(OnStageSelected);
        // These events are static, so the listeners must be removed in OnDestroy or a destroyed
        // manager would still be called.
        StageListItem.DoubleClickedEvent.AddListener(OnStageDoubleClicked);

        DrawStageGroup();
        _starCountText.text = Singleton<GameController>.Instance.GetTotalStarCount() + "/" + Singleton<GameController>.Instance.GetMaxStarCount();
        // Stage 14, for example, gives group 3.
        _currentStageGroupNumber = GetStageGroupNumber(_lastStageNumber);
        SelectStageGroup(_currentStageGroupNumber);
        _noAdsButton.SetActive(!Singleton<GameController>.Instance.IsRemoveAdPurchased);

        // 최초 실행 시, Stage #1 로드.
        if (Singleton<GameController>.Instance.IsPlayFirsttime)
        {
            Singleton<GameController>.Instance.IsPlayFirsttime = false;
            _selectedStageNumber = 1;

            LoadStagePlayScene(_selectedStageNumber);
        }

        playButton.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // 스테이지 선택 시
        StageListItem.SelectedEvent.RemoveListener(OnStageSelected);
        StageListItem.DoubleClickedEvent.RemoveListener(OnStageDoubleClicked);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (RemoveAdsPanel.IsOpen)
            {
                RemoveAdsPanel.Close();
            }
            else
            {
                LoadTitleScene();
            }
        }
    }

    public void OnSwipeGroup(bool bLeftSwipe)
    {
        // Stays -1 when no group toggle is on; a right swipe then turns on the first group and a
        // left swipe does nothing.
        var selectedGroupIdx = -1;
        for (int i = 0; i < _stageGroups.Length; i++)
        {
            if (_stageGroups[i].isOn)
            {
                selectedGroupIdx = i;
                break;
            }
        }

        if (bLeftSwipe)        // (Left swipe)Right movement
        {
            if (selectedGroupIdx > 0)
            {
                _stageGroups[selectedGroupIdx - 1].isOn = true;
            }
        }
        else            // (Right swipe)Left movement.
        {
            if (selectedGroupIdx < _stageGroups.Length - 1)
            {
                _stageGroups[selectedGroupIdx + 1].isOn = true;
            }
        }
    }

    // 그룹 선택
    public void SelectStageGroup(int stageGroupNumber)
    {
        // Clearing the stage toggles and hiding play means no stage stays chosen after a group
        // change.
        _stageToggleGroup.SetAllTogglesOff();
        playButton.gameObject.SetActive(false);

        _currentStageGroupNumber = stageGroupNumber;
        _stageGroups[_currentStageGroupNumber - 1].isOn = true;

        // Groups 5 and up scroll the group strip fully right; lower groups scroll it fully left.
        if (_currentStageGroupNumber >= 5)
        {
            pageGroup.horizontalNormalizedPosition = 1;
        }
        else
        {
            pageGroup.horizontalNormalizedPosition = 0;
        }

        // GetComponentInChildren returns the first match, so only one tween under the toggle is
        // stopped.
        var stageGroupAnim = _stageGroups[_currentStageGroupNumber - 1].gameObject.GetComponentInChildren<TweenBase>();
        if (stageGroupAnim != null)
        {
            stageGroupAnim.Stop();
        }

        // Groups past the controller's group count have no stages and get the special panel. Real
        // groups then choose between the stage slots and the locked panel by their unlock flag.
        if (_currentStageGroupNumber > GameController.STAGE_GROUP_COUNT)
        {
            SetStageGroupSpecialPanel();
        }
        else if (Singleton<GameController>.Instance.IsStageGroupUnlocked[_currentStageGroupNumber - 1])
        {
            SetStageGroupPanel(true);

            // Reset so the play button cannot start a stage from the previously shown group.
            _selectedStageNumber = 0;
            _missionPanel.SetActive(false);
            for (int i = 0; i < STAGE_COUNT_PER_SCREEN; i++)
            {
                // Slot i of group g is stage (g-1)*6+i+1; for example, slot 3 of group 2 is stage
                // 10.
                int stageNumber = GetStageNumber(_currentStageGroupNumber, i);
                Image stageThumbnailImage = _stages[i].transform.FindChild("StageThumbnail").GetComponent<Image>();
                Image stageStarImage = _stages[i].transform.FindChild("StageStar").GetComponent<Image>();
                Sprite stageSprite;

                var stageListItem = _stages[i].GetComponent<StageListItem>();
                if (stageListItem != null)
                {
                    stageListItem.Reload();
                }

                // A stage counts as present when its thumbnail and mission file load and its star
                // does not throw; the catch path shows the locked image and disables the toggle.
                // Resources.Load returns null rather than throwing, so a missing file throws here.
                try
                {
                    stageSprite = Resources.Load<Sprite>("Image/2_StageList/StageThumbnail/StageThumbnail_" + stageNumber.ToString("D4"));
                    if (stageSprite == null || Resources.Load("StageXML/Stage_" + stageNumber.ToString("D4")) == null)
                        throw new System.IO.FileNotFoundException("Stage " + stageNumber + " has no thumbnail or mission file");
                    stageStarImage.gameObject.SetActive(true);
                    _stages[i].GetComponent<Toggle>().interactable = true;
                    // SetStageStar finds the star image again from the stage number, which maps
                    // back to this same slot i.
                    SetStageStar(stageNumber);
                }
                catch
                {
                    stageSprite = Resources.Load<Sprite>("Image/2_StageList/StageThumbnail/StageThumbnail_Locked");
                    stageStarImage.gameObject.SetActive(false);
                    _stages[i].GetComponent<Toggle>().interactable = false;
                }

                // Runs after either path, so each slot gets either its own thumbnail or the locked
                // one.
                stageThumbnailImage.sprite = stageSprite;
            }
        }
        else
        {
            SetStageGroupPanel(false);
        }
    }

    // UnLocked시
    public void SetStageGroupPanel(bool isUnlocked)
    {
        // Real groups always hide the more-games block that the special panel shows.
        _moreGames.SetActive(false);

        if (isUnlocked)
        {
            _unLockedStageGroup.SetActive(true);
            _lockedStageGroup.SetActive(false);
            _lockedDominos.SetActive(false);
        }
        // Locked 시
        else
        {
            _unLockedStageGroup.SetActive(false);
            _lockedStageGroup.SetActive(true);

            
            // Reads _currentStageGroupNumber, so the caller must set it first, as SelectStageGroup
            // does.
            int requiredStarCount = Singleton<GameController>.Instance.RequiredStarForStageGroup[_currentStageGroupNumber - 1];
            _requiredStarCountText.text = requiredStarCount.ToString();
            _requiredStartDescText.enabled = true;
            
            // With enough stars the unlock button, locked dominos and ray backing appear;
            // otherwise only the needs-more-stars notice shows.
            if (Singleton<GameController>.Instance.GetTotalStarCount() >= requiredStarCount)
            {
                _unLockButton.SetActive(true);
                // ClickUnlockButton disabled it against double taps; the next group's unlock needs it again.
                _unLockButton.GetComponent<Button>().interactable = true;
                _requiredMoreStar.SetActive(false);
                _enoughStar.SetActive(true);
                _lockedDominos.SetActive(true);
                _StarRaysBacking.SetActive(true);
            }
            else
            {
                _unLockButton.SetActive(false);
                _requiredMoreStar.SetActive(true);
                _enoughStar.SetActive(false);
                _lockedDominos.SetActive(false);
                _StarRaysBacking.SetActive(false);
            }
        }
    }

    // 스페셜 스테이지 그룹 처리
    //   다른 도미노 앱 미리보기
    private void SetStageGroupSpecialPanel()
    {
        // Reuses the locked panel with its unlock controls hidden, putting the more-games block
        // and a coming-soon text in their place; only one of the three game buttons is shown.
        _unLockedStageGroup.SetActive(false);
        _lockedStageGroup.SetActive(true);

        _moreGames.SetActive(true);
        _grinnsButton.SetActive(false);
        _rainmakerButton.SetActive(false);
        _rainmakerAndroidButton.SetActive(true);
        _requiredStarCountText.text = "New stages coming soon";
        _requiredStartDescText.enabled = false;
        _unLockButton.SetActive(false);
        _requiredMoreStar.SetActive(false);
        _enoughStar.SetActive(false);
        _StarRaysBacking.SetActive(false);
    }

    // 스테이지 선택
    public void SelectStage(int stageNumber)
    {
        // The slot index depends only on the stage number. Selecting the group first refreshes the
        // slots, and then the matching slot is marked.
        int index = GetStageIndex(stageNumber);

        SelectStageGroup(GetStageGroupNumber(stageNumber));

        SelectStage(_stages[index]);
    }

    /// <summary>
    /// Listener for the items' selected event. The index is the slot, 0 to 5, within the current
    /// group, and the bool is unused.
    /// </summary>
    public void OnStageSelected(int index, bool nothing)
    {
        int stageNumber = GetStageNumber(_currentStageGroupNumber, index);
        
        _missionPanel.SetActive(true);

        var tweenBase = _missionPanel.GetComponent<TweenBase>();
        if (tweenBase != null)
        {
            tweenBase.Play(null);
        }

        SetMission(stageNumber);

        _selectedStageNumber = stageNumber;

        playButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// A double-click goes through ClickPlayButton, so it keeps the same check for a chosen stage.
    /// </summary>
    public void OnStageDoubleClicked(int index, bool nothing)
    {
        ClickPlayButton();
    }

    /// <summary>
    /// Unlike OnStageSelected, this neither plays the panel tween nor shows the play button, which
    /// SelectStageGroup has just hidden. It only loads the missions and records the stage.
    /// </summary>
    public void SelectStage(GameObject stage)
    {
        int stageNumber = GetStageNumber(_currentStageGroupNumber, stage.GetComponent<StageListItem>()._stageIdx);

        _missionPanel.SetActive(true);
        SetMission(stageNumber);

        _selectedStageNumber = stageNumber;
    }

    // 플레이 버튼 클릭 시
    public void ClickPlayButton()
    {
        SoundManager.PlayButtonPressed(0);

        // Without a chosen stage the press only plays the sound. Otherwise play and every stage
        // item are disabled before loading, so repeated taps cannot start another load.
        if (_selectedStageNumber > 0)
        {
            // 중복 클릭 막음
            if (playButton != null)
                playButton.interactable = false;
            foreach (GameObject stage in _stages)
            {
                stage.GetComponent<StageListItem>().interactable = false;
            }

            LoadStagePlayScene(_selectedStageNumber);
        }
    }

    public void ClickUnlockButton(Button button)
    {
        // 중복 클릭 막음
        if (button != null)
        {
            button.interactable = false;
        }

        SoundManager.PlayButtonPressed(0);

        // The unlock runs as a coroutine so it can wait on the flash before changing any state.
        StartCoroutine(RunUnlock());
    }

    IEnumerator RunUnlock()
    {
        Singleton<GameController>.Instance.DefaultFaderFlash(Color.white, 0.7f, 1.5f);
        // WaitForSeconds counts scaled time, so the state change and redraw happen 0.7 s into the
        // flash.
        yield return new WaitForSeconds(0.7f);

        var rewardDominoCnt = Singleton<GameController>.Instance.RewardDominoCntForStageGroup[_currentStageGroupNumber - 1];
        // The group is marked unlocked, its domino reward is added and the data is saved before
        // any redraw, so the redraw below reads the new state.
        Singleton<GameController>.Instance.IsStageGroupUnlocked[_currentStageGroupNumber - 1] = true;
        Singleton<GameController>.Instance.UserDominoCount += rewardDominoCnt;
        Singleton<GameController>.Instance.SetUserData();

        _messageText.SetInfo(0, rewardDominoCnt, -560);
        
        // 현재 스테이지 UI 다시 그림 
        DrawStageGroup();
        _starCountText.text = Singleton<GameController>.Instance.GetTotalStarCount() + "/" + Singleton<GameController>.Instance.GetMaxStarCount();
        // Selecting the same group again now takes the unlocked branch and shows its stages.
        SelectStageGroup(_currentStageGroupNumber);
    }

    /*
     * 유틸리티 매소드
     */

    // 스테이지 번호로 스테이지 그룹을 구하는 메서드
    public static int GetStageGroupNumber(int stageNumber)
    {
        // Stages 1 to 6 are group 1 and stage 7 is group 2; subtracting one first keeps stage 6 in
        // group 1.
        return (stageNumber - 1) / STAGE_COUNT_PER_SCREEN + 1;
    }

    // 스테이지 그룹 번호와 인덱스로 스테이지 번호를 구하는 메서드
    public static int GetStageNumber(int stageGroupNumber, int idx)
    {
        // Undoes GetStageGroupNumber and GetStageIndex together: group 3, index 1 gives stage 14.
        return (stageGroupNumber - 1) * STAGE_COUNT_PER_SCREEN + idx + 1;
    }

    // 스테이지 번호로 스테이지 인덱스를 구하는 메서드
    public static int GetStageIndex(int stageNumber)
    {
        // Zero-based slot within a group; for example, stage 14 is slot 1.
        return (stageNumber - 1) % STAGE_COUNT_PER_SCREEN;
    }

    // #1 스테이지 그룹 한 화면에서 6개 그림 그림
    // StageGroup Toggle 토글
    private void DrawStageGroup()
    {
        for (int i = 0; i < _stageGroups.Length; i++)
        {
            // A real group shows its text only once unlocked. While locked, it shows the unlock
            // image if total stars reach the requirement and the locked image otherwise. Only the
            // image for the current star case is set, and the other keeps its state.
            if (i < GameController.STAGE_GROUP_COUNT)
            {
                _stageGroups[i].gameObject.transform.FindChild("Text").gameObject.SetActive(Singleton<GameController>.Instance.IsStageGroupUnlocked[i]);
                int requiredStarCount = Singleton<GameController>.Instance.RequiredStarForStageGroup[i];
                if (Singleton<GameController>.Instance.GetTotalStarCount() >= requiredStarCount)
                {
                    _stageGroups[i].gameObject.transform.FindChild("UnLockImage").gameObject.SetActive(!Singleton<GameController>.Instance.IsStageGroupUnlocked[i]);
                }
                else
                {
                    _stageGroups[i].gameObject.transform.FindChild("LockedImage").gameObject.SetActive(!Singleton<GameController>.Instance.IsStageGroupUnlocked[i]);
                }

            }
            // 9번 이후 스페셜 스테이지
            else
            {
                // Groups past the real count always show the unlock image with no text.
                _stageGroups[i].gameObject.transform.FindChild("Text").gameObject.SetActive(false);
                _stageGroups[i].gameObject.transform.FindChild("LockedImage").gameObject.SetActive(false);
                _stageGroups[i].gameObject.transform.FindChild("UnLockImage").gameObject.SetActive(true);
            }
        }
    }
    #region # 별점 표시
    public void SetStageStar(int stageNumber)
    {
        int starCount;
        Image stageStarImage = _stages[GetStageIndex(stageNumber)].transform.FindChild("StageStar").GetComponent<Image>();
        // The saved stage list is indexed by the stage number itself; stages without an entry show
        // zero stars.
        if (Singleton<GameController>.Instance.UserDataList.Stage.Count > stageNumber)
        {
            starCount = Singleton<GameController>.Instance.UserDataList.Stage[stageNumber].StarRating;
        }
        else
        {
            starCount = 0;
        }

        // Counts outside 0 to 3 leave the sprite as it was.
        switch (starCount)
        {
            case 0:
                stageStarImage.sprite = Singleton<GameController>.Instance.SpriteStar0;
                break;
            case 1:
                stageStarImage.sprite = Singleton<GameController>.Instance.SpriteStar1;
                break;
            case 2:
                stageStarImage.sprite = Singleton<GameController>.Instance.SpriteStar2;
                break;
            case 3:
                stageStarImage.sprite = Singleton<GameController>.Instance.SpriteStar3;
                break;
            default:
                break;
        }

    }
    #endregion
    #region # 미션 내용
    // 스테이지 번호에 따라 미션 내용 설정
    public void SetMission(int stageNumber)
    {
        LoadMisson(stageNumber);

        // Each text takes the stage's cleared flag at the same index, or false when the stage has
        // no saved entry.
        for (int i = 0; i < _missionTexts.Length; i++)
        {
            if (Singleton<GameController>.Instance.UserDataList.Stage.Count > stageNumber)
            {
                _missionTexts[i].SetInfo(Singleton<GameController>.Instance.UserDataList.Stage[stageNumber]._isMissionCleared[i], _missionTitle[i]);
            }
            else
            {
                _missionTexts[i].SetInfo(false, _missionTitle[i]);
            }
        }
    }
    public void LoadMisson(int stageNumber)
    {
        string temp_missionNumber;
        string temp_missionTitle;
        int parseMissionNumber;

        string myTextAssetName = "Stage_" + stageNumber.ToString("D4");
        // The asset must exist here; SelectStageGroup only enables slots whose mission file loads.
        TextAsset myTextAsset = Resources.Load("StageXML/" + myTextAssetName) as TextAsset;

        XmlDocument missionAsset = new XmlDocument();
        // A null resolver stops the parser from fetching external resources named in the XML.
        missionAsset.XmlResolver = null;
        missionAsset.LoadXml(myTextAsset.text);
        XmlElement rootNode = missionAsset.DocumentElement;

        // The path is absolute, so missions are found only under a root element named Dominocity.
        XmlNodeList missions = rootNode.SelectNodes("/Dominocity/Missions/Mission");
        foreach (XmlNode mission in missions)
        {
            temp_missionNumber = mission["MissionNumber"].InnerText;
            temp_missionTitle = mission["Title"].InnerText;
            // MissionNumber is one-based in the XML: mission 2 goes to _missionTitle[1], so
            // numbers must lie in 1 to 3.
            parseMissionNumber = int.Parse(temp_missionNumber) - 1;

            _missionTitle[parseMissionNumber] = temp_missionTitle;
        }
    }
    #endregion
    #region # 타이틀, 스테이지 씬으로 넘어가는 매소드
    public void LoadTitleScene()
    {
        // 버튼 효과음 재생
        SoundManager.PlayButtonPressed(0);

        Singleton<GameController>.Instance.LoadTitleScene();
    }
    // 스테이지 번호로 스테이지 로드
    public void LoadStagePlayScene(int stageNumber)
    {
        // Recorded before loading so that Start reopens this stage's group on return to the list.
        _lastStageNumber = stageNumber;
        Singleton<GameController>.Instance.LoadStagePlayScene(stageNumber);
    }
    #endregion

    public void OnDominoPressed(Animator anim)
    {
        // 도미노 클릭 효과음
        SoundManager.PlayButtonPressed(0);

        if (anim != null)
        {
            // The trigger fires only when an animator is passed; the sound plays either way.
            anim.SetTrigger("pressed");
        }
    }

    public void OnRemoveAdsPressed()
    {
        SoundManager.PlayButtonPressed(0);
        RemoveAdsPanel.Open(() =>
        {
            // Runs when the panel closes, hiding the button once ad removal has been bought.
            _noAdsButton.SetActive(!Singleton<GameController>.Instance.IsRemoveAdPurchased);
        });
    }

    public void OnGrinnsIconPressed(Button button)
    {
        // 중복 클릭 막음
        if (button != null)
        {
            button.interactable = false;
        }

        // 버튼 효과음 재생
        SoundManager.PlayButtonPressed(0);

        // The button is left disabled after the link opens; nothing in this class enables it
        // again.
        Application.OpenURL("http://link.example/more-games-1");
    }

    public void OnRainmakerIconPressed(Button button)
    {
        // 중복 클릭 막음
        if (button != null)
        {
            button.interactable = false;
        }

        // 버튼 효과음 재생
        SoundManager.PlayButtonPressed(0);

        Application.OpenURL("http://link.example/more-games-2");
    }
}
