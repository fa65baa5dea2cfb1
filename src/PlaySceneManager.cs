/*
 * Runs one play-scene session. Awake makes sure GameController has loaded its data, and Start
 * resets the static run flags and start time and loads the tutorial for the current stage. Other
 * play objects call its methods to show the warning, update the emblem count, play the undo
 * animation, end a failed run or switch to the play-ball camera.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the play scene: the run's flags, the warning, the emblem count, failure and play-ball.
/// Lives on the object named "PlaySceneManager".
/// </summary>
public class PlaySceneManager : SceneSingleton<PlaySceneManager>
{
    #region Static
    /// <summary>
    /// These are static, so they outlive a scene load; Start clears them for each new run.
    /// </summary>
    public static bool IsTargetTouched;
    public static bool IsPlayballStarted;
    public static bool IsFinished;
    #endregion

    #region Field
    public float PathBaseHeight;
    public float _dominoHeight;
    public GameObject _warningBg;
    public GameObject _playPanel;
    public Camera _playBallCamera;
    public Text _emblemCountText;
    public Animator _undoButtonAnimator;

    private float _startedTime;
    private bool _isSettingDomino;
    private int _collectedEmblemCnt;
    #endregion

    #region Property
    public float StartedTime
    {
        get { return _startedTime; }
    }

    public bool IsSettingDomino
    {
        get { return _isSettingDomino; }
        set { _isSettingDomino = value; }
    }

    public int CollectedEmblemCnt
    {
        get { return _collectedEmblemCnt; }
        set { _collectedEmblemCnt = value; }
    }
    #endregion

    #region Unity
    protected override void Awake()
    {
        base.Awake();

        // Lets the play scene start without an earlier scene having initialized the controller.
        if (!Singleton<GameController>.Instance.IsInitialized)
        {
            Singleton<GameController>.Instance.Init();
        }
    }

    void Start()
    {
        IsTargetTouched = false;
        IsPlayballStarted = false;
        IsFinished = false;
        _startedTime = Time.time;

        FTUEManager.Reload(Singleton<GameController>.Instance.CurrentStageNumber);
        SetEmblemCount();
    }
    #endregion

    #region Public
    public void SetEmblemCount()
    {
        if (_emblemCountText != null)
        {
            _emblemCountText.text = _collectedEmblemCnt.ToString();
        }
    }

    public void SetWarningBackground(bool isOn)
    {
        if (_warningBg != null)
        {
            _warningBg.SetActive(isOn);
        }
    }

    public void PlayUndoButtion()
    {
        if (_undoButtonAnimator != null)
        {
            _undoButtonAnimator.SetTrigger("Play");
        }
    }

    /// <summary>
    /// Ends the run once: a popup tells the player, and its answer reloads the current stage.
    /// </summary>
    public void InstallFailed(ResultCategory category)
    {
        // Repeated failures in one run open only one popup.
        if (IsFinished)
        {
            return;
        }
        IsFinished = true;

        ConfirmPopup.Open("INSTALL FAILED", "The dominoes fell over. Try again!", (confirm) =>
        {
            // Reloading the same stage builds a fresh scene, whose Start clears IsFinished again.
            Singleton<GameController>.Instance.LoadStagePlayScene(Singleton<GameController>.Instance.CurrentStageNumber);
        });
    }

    /// <summary>
    /// Switches to the play-ball camera, which follows PlayBallCameraFollow.FollowTarget.
    /// </summary>
    public void PlayBall()
    {
        // The camera is built inactive, so this is what starts it following.
        if (_playBallCamera != null)
        {
            _playBallCamera.gameObject.SetActive(true);
        }
    }
    #endregion
}
