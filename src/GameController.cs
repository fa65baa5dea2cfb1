/*
 * Keeps the player's progress in memory and moves it to and from PlayerPrefs. Init loads the star
 * sprites and reads every key once, using defaults for absent keys, and SetUserData writes all of
 * it back and saves. Property setters only change memory, except IsPlayFirsttime, which saves at
 * once, so callers that change counts or flags must call SetUserData to keep them. Stage data is
 * 1-based, with a blank entry at index 0, so list index, stage number and key suffix agree. It
 * also loads scenes, remembering the chosen stage number, and runs a full-screen flash as a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the user's saved data (PlayerPrefs), the game's fixed data and the scene changes.
/// </summary>
public class GameController : Singleton<GameController>
{
    public const int STAGE_GROUP_COUNT = 8;
    /// <summary>
    /// Total stage count is eight groups times the stages shown per screen; LoadUserData builds one
    /// entry per stage plus the blank entry at index 0.
    /// </summary>
    public const int STAGE_COUNT = STAGE_GROUP_COUNT * StageListSceneManager.STAGE_COUNT_PER_SCREEN;

    #region PlayerPrefs keys
    const string KEY_DIAMOND = "diamond_count";
    const string KEY_DOMINO = "domino_count";
    const string KEY_SKINS = "domino_skins";            // owned skin ids, e.g. "0,3,7"
    const string KEY_ACTIVE_SKIN = "active_domino_skin";
    const string KEY_REMOVE_AD = "remove_ads";
    const string KEY_FIRST_TIME = "play_first_time";
    // Per group and per stage keys end in their 1-based number, e.g. "stage_12_star".
    const string KEY_GROUP_UNLOCKED = "stage_group_unlocked_";
    const string KEY_STAGE_STAR = "stage_star_";
    const string KEY_STAGE_MISSIONS = "stage_missions_";  // one '0'/'1' per mission, e.g. "101"
    #endregion

    #region Field
    private bool _isInitialized = false;
    private int _currentStageNumber = 1;

    private int _userDiamondCount;
    private int _userDominoCount;
    private List<int> _userDominoSkinList = new List<int>() { 0 };
    private int _userActiveDominoSkinId = 0;
    /// <summary>
    /// Index i is group i + 1; the two arrays below are read by the same index.
    /// </summary>
    private bool[] _isStageGroupUnlocked = new bool[STAGE_GROUP_COUNT];
    private bool _isRemoveAdPurchased;
    private bool _isPlayFirsttime = true;
    private UserDataList _userDataList = new UserDataList();

    private Dictionary<int, string> _dominoSkinNameDictionary = new Dictionary<int, string>()
    {
        { 0, "CLASSIC" }, { 1, "PANDA" }, { 2, "TIGER" }, { 3, "ROBOT" },
        { 4, "PIRATE" }, { 5, "NINJA" }, { 6, "ALIEN" }, { 7, "CHEF" },
        { 8, "ZOMBIE" }, { 9, "KNIGHT" }, { 10, "ASTRONAUT" }, { 11, "GOLDEN" },
        { 999, "COMING SOON" }
    };
    /// <summary>
    /// Stars needed to open each group, aligned by index with _isStageGroupUnlocked; group 1 needs
    /// 0.
    /// </summary>
    private int[] _requiredStarForStageGroup = { 0, 12, 24, 38, 52, 68, 84, 100 };
    private int[] _rewardDominoCntForStageGroup = { 5, 10, 15, 20, 25, 30, 35, 40 };

    private Sprite _spriteStar0;
    private Sprite _spriteStar1;
    private Sprite _spriteStar2;
    private Sprite _spriteStar3;

    private Image _fader;
    #endregion

    #region Property
    public bool IsInitialized { get { return _isInitialized; } }
    public int CurrentStageNumber { get { return _currentStageNumber; } }

    /// <summary>
    /// Like the setters below, this only changes memory; SetUserData must follow for the value to
    /// survive a restart.
    /// </summary>
    public int UserDiamondCount
    {
        get { return _userDiamondCount; }
        set { _userDiamondCount = value; }
    }

    public int UserDominoCount
    {
        get { return _userDominoCount; }
        set { _userDominoCount = value; }
    }

    public int UserActiveDominoSkinId
    {
        get { return _userActiveDominoSkinId; }
        set { _userActiveDominoSkinId = value; }
    }

    public bool IsRemoveAdPurchased
    {
        get { return _isRemoveAdPurchased; }
        set { _isRemoveAdPurchased = value; }
    }

    /// <summary>
    /// Saved as soon as it is set.
    /// </summary>
    public bool IsPlayFirsttime
    {
        get { return _isPlayFirsttime; }
        set
        {
            _isPlayFirsttime = value;
            PlayerPrefs.SetInt(KEY_FIRST_TIME, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public List<int> UserDominoSkinList { get { return _userDominoSkinList; } }
    public bool[] IsStageGroupUnlocked { get { return _isStageGroupUnlocked; } }
    public UserDataList UserDataList { get { return _userDataList; } }
    public Dictionary<int, string> DominoSkinNameDictionary { get { return _dominoSkinNameDictionary; } }
    public int[] RequiredStarForStageGroup { get { return _requiredStarForStageGroup; } }
    public int[] RewardDominoCntForStageGroup { get { return _rewardDominoCntForStageGroup; } }
    public Sprite SpriteStar0 { get { return _spriteStar0; } }
    public Sprite SpriteStar1 { get { return _spriteStar1; } }
    public Sprite SpriteStar2 { get { return _spriteStar2; } }
    public Sprite SpriteStar3 { get { return _spriteStar3; } }
    #endregion

    #region Public
    /// <summary>
    /// Must run before user data is read; PlaySceneManager's Awake calls it when IsInitialized is
    /// still false.
    /// </summary>
    public void Init()
    {
        const string starPath = "Image/2_StageList/Star/Star_";
        _spriteStar0 = Resources.Load<Sprite>(starPath + "0");
        _spriteStar1 = Resources.Load<Sprite>(starPath + "1");
        _spriteStar2 = Resources.Load<Sprite>(starPath + "2");
        _spriteStar3 = Resources.Load<Sprite>(starPath + "3");

        LoadUserData();
        _isInitialized = true;
    }

    public void SetUserData()
    {
        PlayerPrefs.SetInt(KEY_DIAMOND, _userDiamondCount);
        PlayerPrefs.SetInt(KEY_DOMINO, _userDominoCount);
        PlayerPrefs.SetString(KEY_SKINS, string.Join(",", _userDominoSkinList));
        PlayerPrefs.SetInt(KEY_ACTIVE_SKIN, _userActiveDominoSkinId);
        PlayerPrefs.SetInt(KEY_REMOVE_AD, _isRemoveAdPurchased ? 1 : 0);
        PlayerPrefs.SetInt(KEY_FIRST_TIME, _isPlayFirsttime ? 1 : 0);

        for (int i = 0; i < STAGE_GROUP_COUNT; i++)
        {
            PlayerPrefs.SetInt(KEY_GROUP_UNLOCKED + (i + 1), _isStageGroupUnlocked[i] ? 1 : 0);
        }

        // Starts at 1 to skip the blank entry; each stage's missions become one character per
        // flag, so {true, false, true} is saved as "101".
        for (int n = 1; n < _userDataList.Stage.Count; n++)
        {
            UserStageData stage = _userDataList.Stage[n];
            string cleared = string.Empty;
            for (int i = 0; i < stage._isMissionCleared.Length; i++)
            {
                cleared += stage._isMissionCleared[i] ? "1" : "0";
            }
            PlayerPrefs.SetInt(KEY_STAGE_STAR + n, stage.StarRating);
            PlayerPrefs.SetString(KEY_STAGE_MISSIONS + n, cleared);
        }

        PlayerPrefs.Save();
    }

    public int GetTotalStarCount()
    {
        int total = 0;
        for (int n = 1; n < _userDataList.Stage.Count; n++)
        {
            total += _userDataList.Stage[n].StarRating;
        }
        return total;
    }

    /// <summary>
    /// Three stars per real stage; after LoadUserData, Count is STAGE_COUNT + 1, so the result is
    /// STAGE_COUNT * 3.
    /// </summary>
    public int GetMaxStarCount()
    {
        return (_userDataList.Stage.Count - 1) * 3;
    }

    /// <summary>
    /// A full-screen flash: full cover in color at fadeIn seconds, clear again at total seconds.
    /// </summary>
    public void DefaultFaderFlash(Color color, float fadeIn, float total)
    {
        // The fader is created on first use as a child of this controller and reused after that.
        if (_fader == null)
        {
            GameObject go = new GameObject("Fader");
            _fader = go.AddComponent<Image>();
            go.transform.SetParent(transform);
        }
        _fader.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

        // Stops a flash already running, and any other coroutine on this controller, so the new
        // flash restarts from alpha 0.
        StopAllCoroutines();
        StartCoroutine(RunFaderFlash(color, fadeIn, total));
    }

    public void LoadTitleScene()
    {
        SceneManager.LoadScene("Title");
    }

    public void LoadStagePlayScene(int stageNumber)
    {
        // Stored before the load so the next scene can read it; PlaySceneManager.Start passes it
        // to FTUEManager.Reload.
        _currentStageNumber = stageNumber;
        SceneManager.LoadScene("StagePlay");
    }
    #endregion

    #region Internal
    private void LoadUserData()
    {
        _userDiamondCount = PlayerPrefs.GetInt(KEY_DIAMOND, 0);
        _userDominoCount = PlayerPrefs.GetInt(KEY_DOMINO, 0);
        _userActiveDominoSkinId = PlayerPrefs.GetInt(KEY_ACTIVE_SKIN, 0);
        _isRemoveAdPurchased = PlayerPrefs.GetInt(KEY_REMOVE_AD, 0) == 1;
        _isPlayFirsttime = PlayerPrefs.GetInt(KEY_FIRST_TIME, 1) == 1;

        // Skin 0 is always owned.
        _userDominoSkinList.Clear();
        _userDominoSkinList.Add(0);
        // Skin 0 is already in the list, and ids that fail to parse or repeat are skipped:
        // "0,3,x,3" gives [0, 3].
        foreach (string item in PlayerPrefs.GetString(KEY_SKINS, "0").Split(','))
        {
            int skinId;
            if (int.TryParse(item, out skinId) && !_userDominoSkinList.Contains(skinId))
            {
                _userDominoSkinList.Add(skinId);
            }
        }

        // Group 1 is open from the start.
        for (int i = 0; i < STAGE_GROUP_COUNT; i++)
        {
            // An absent key defaults to 1 for group index 0 and to 0 for every other group.
            _isStageGroupUnlocked[i] = PlayerPrefs.GetInt(KEY_GROUP_UNLOCKED + (i + 1), i == 0 ? 1 : 0) == 1;
        }

        // Index 0 gets a blank entry so that Stage[n] is stage n.
        _userDataList.Stage.Clear();
        _userDataList.Stage.Add(new UserStageData());
        for (int n = 1; n <= STAGE_COUNT; n++)
        {
            UserStageData stage = new UserStageData();
            stage.StarRating = PlayerPrefs.GetInt(KEY_STAGE_STAR + n, 0);
            string cleared = PlayerPrefs.GetString(KEY_STAGE_MISSIONS + n, "000");
            // Bounded by both lengths: a shorter saved string leaves the remaining flags false,
            // and extra characters are ignored.
            for (int i = 0; i < stage._isMissionCleared.Length && i < cleared.Length; i++)
            {
                stage._isMissionCleared[i] = cleared[i] == '1';
            }
            _userDataList.Stage.Add(stage);
        }
    }

    /// <summary>
    /// Fades in to full cover, then out; on scaled time. The frame that reaches fadeIn shows full cover.
    /// </summary>
    IEnumerator RunFaderFlash(Color color, float fadeIn, float total)
    {
        _fader.gameObject.SetActive(true);

        float elapsed = 0f;
        // Fade-in alpha is elapsed / fadeIn; with fadeIn 0.2 and elapsed 0.1 it is 0.5. The loop
        // is skipped when fadeIn is 0 or less, so the division never sees 0.
        while (elapsed < fadeIn)
        {
            SetFaderAlpha(color, elapsed / fadeIn);
            yield return null;
            elapsed += Time.deltaTime;
        }
        SetFaderAlpha(color, 1f);

        // Fade-out alpha is 1 - (elapsed - fadeIn) / (total - fadeIn); with fadeIn 0.2, total 0.5
        // and elapsed 0.35 it is 0.5. Since elapsed may already be past fadeIn, the first value
        // can be below 1.
        while (elapsed < total)
        {
            yield return null;
            elapsed += Time.deltaTime;
            SetFaderAlpha(color, 1f - (elapsed - fadeIn) / (total - fadeIn));
        }

        // Ends fully clear and hides the fader, whatever alpha the last frame left.
        SetFaderAlpha(color, 0f);
        _fader.gameObject.SetActive(false);
    }

    private void SetFaderAlpha(Color color, float alpha)
    {
        // Color is a struct, so only this copy's alpha changes; Clamp01 keeps overshooting values,
        // as on the fade-out's last frame, between 0 and 1.
        color.a = Mathf.Clamp01(alpha);
        _fader.color = color;
    }
    #endregion
}
