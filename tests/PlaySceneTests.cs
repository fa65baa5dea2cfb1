/*
 * Exercises the stage play scene from start to finish: starting a stage from the list, tipping
 * warnings and fall rules, collisions and the ball-play camera, and emblems. It also covers the
 * target's completion leading into ball play, ghost and drag input, tutorial guides and the
 * mission confirm. Play loads a stage through Game.LoadStagePlayScene and lets half a second pass,
 * and the helpers find objects by name and tip a domino by setting its Euler angles.
 * PlaySceneManager's flags IsTargetTouched, IsPlayballStarted and IsFinished are static, so tests
 * set them directly to steer a scene or to check that a new one clears them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlaySceneTests : World
{
    /// <summary>
    /// Half a second is run so the scene's start-up has happened before the returned Instance is
    /// used.
    /// </summary>
    static PlaySceneManager Play(int stage)
    {
        Game.LoadStagePlayScene(stage);
        EngineHost.Run(0.5f);
        return PlaySceneManager.Instance;
    }

    /// <summary>
    /// Reads activeSelf, so an object switched on under a hidden parent still counts as on.
    /// </summary>
    static bool On(string name) { return Obj(name).activeSelf; }
    static Domino DominoAt(int i) { return Get<Domino>("Domino" + i); }
    static void Tip(int i, float x, float z) { DominoAt(i).transform.eulerAngles = new Vector3(x, 0, z); }
    /// <summary>
    /// Counts by exact name across every object, so spawned copies are matched by their (Clone)
    /// names.
    /// </summary>
    static int Count(string name) { return EngineHost.AllObjects().FindAll(g => g.name == name).Count; }

    [Fact]
    public void StartFromListChoosesGuideShowsCountAndIntroLeaves()
    {
        // All three flags start true so the test can show that starting a stage clears them.
        PlaySceneManager.IsTargetTouched = PlaySceneManager.IsPlayballStarted = PlaySceneManager.IsFinished = true;
        Load("StageList", g => { g.IsPlayFirsttime = false; g.UserActiveDominoSkinId = 3; });
        float t = Time.time;
        EngineHost.Tap(Obj("Stage2"));
        EngineHost.Tap(Obj("PlayButton"));
        EngineHost.Run(0.5f);
        Assert.False(PlaySceneManager.IsTargetTouched || PlaySceneManager.IsPlayballStarted || PlaySceneManager.IsFinished);
        // StartedTime is set after the tap and at least 0.4 s before the end of the half-second
        // run.
        Assert.InRange(PlaySceneManager.Instance.StartedTime, t + 0.01f, Time.time - 0.4f);
        // With IsPlayFirsttime off, guide 3 shows and guide 1 does not.
        Assert.True(On("FTUEGuide3") && !On("FTUEGuide1"));
        Assert.Equal("0", Get<Text>("EmblemCount").text);
        var intro = Get<IntroDomino>("IntroDomino");
        // Skin id 3 picks texture domino_3 and a face_3 copy put on layer 5.
        Assert.Equal("domino_3", intro.dominoRender.material.mainTexture.name);
        Assert.Equal(5, Obj("IntroDominoFace").transform.FindChild("face_3(Clone)").gameObject.layer);
        // The background intro plays at once, while the domino intro waits about five seconds; one
        // second after that, both intro objects are gone.
        Assert.Contains("Play", intro.animBgIntro.Triggers);
        Assert.Empty(intro.animIntro.Triggers);
        EngineHost.Run(5f);
        Assert.Contains("Play", intro.animIntro.Triggers);
        Assert.True(intro != null);
        EngineHost.Run(1f);
        Assert.Null(EngineHost.FindAny("IntroDomino"));
        Assert.Null(EngineHost.FindAny("IntroBackground"));
    }

    [Fact]
    public void TippedDominoWarnsAndFlashesLowOneHidesSettledOneLoosens()
    {
        Play(8);
        var rb = Get<Rigidbody>("Domino2");
        // A frozen domino is set back to no constraints between 0.9 and 1.1 seconds later.
        rb.constraints = RigidbodyConstraints.FreezeAll;
        EngineHost.Run(0.9f);
        Assert.Equal(RigidbodyConstraints.FreezeAll, rb.constraints);
        EngineHost.Run(0.2f);
        Assert.Equal(RigidbodyConstraints.None, rb.constraints);
        Assert.False(On("WarningBackground"));
        // Tipping 30 degrees about z shows the warning, plays the undo button and pulls the
        // domino's _MainColor green below 1.
        Tip(2, 0, 30);
        EngineHost.Run(0.2f);
        Assert.True(On("WarningBackground"));
        Assert.Contains("Play", Get<Animator>("UndoButton").Triggers);
        Assert.True(Get<Renderer>("Domino2").material.GetColor("_MainColor").g < 1f);
        // A domino brought down to height 0.4 is hidden and laid flat at z 90 within one frame.
        Obj("Domino3").transform.position = new Vector3(0, 0.4f, 3);
        EngineHost.Frame();
        Assert.False(Get<Renderer>("Domino3").enabled);
        Assert.Equal(90f, Obj("Domino3").transform.eulerAngles.z);
    }

    [Fact]
    public void WarningOnlyWhileUndecidedAndTooLowWarnsToo()
    {
        Play(8);
        // With the target touched, and then with the stage finished, a tipped domino gives no
        // warning.
        PlaySceneManager.IsTargetTouched = true;
        Tip(2, 0, 30);
        EngineHost.Run(0.1f);
        Assert.False(On("WarningBackground"));
        PlaySceneManager.IsTargetTouched = false;
        PlaySceneManager.IsFinished = true;
        EngineHost.Run(0.1f);
        Assert.False(On("WarningBackground"));
        PlaySceneManager.IsFinished = false;
        Tip(2, 0, 0);
        // An upright domino raised to height 1.39 warns as well.
        Obj("Domino2").transform.position = new Vector3(0, 1.39f, 2);
        EngineHost.Run(0.1f);
        Assert.True(On("WarningBackground"));
    }

    [Fact]
    public void TutorialFallFailsTheInstallAndTheAnswerReloadsTheStage()
    {
        var m = Play(1);
        // On stage 1, a 30 degree tip ends the stage with the INSTALL FAILED confirm.
        Tip(1, 0, 30);
        EngineHost.Run(0.2f);
        Assert.True(PlaySceneManager.IsFinished);
        Assert.True(ConfirmPopup.IsOpen);
        Assert.Equal("INSTALL FAILED", Get<Text>("ConfirmTitle").text);
        // n is the load count before answering, so LoadedScenes[n] is the scene that the answer
        // loads.
        int n = EngineHost.LoadedScenes.Count;
        EngineHost.Tap(Obj("ConfirmButton"));
        EngineHost.Run(0.2f);
        Assert.Equal("StagePlay", EngineHost.LoadedScenes[n]);
        Assert.NotSame(m, PlaySceneManager.Instance);
        // The reload brings a new manager, clears the flags and the popup, and shows guide 1
        // again.
        Assert.False(PlaySceneManager.IsFinished || ConfirmPopup.IsOpen);
        Assert.True(On("FTUEGuide1"));
    }

    /// <summary>
    /// Sets the angles first, since IsFallDown is checked against the transform's new rotation.
    /// </summary>
    static bool FallsDownAt(Domino d, float x, float z) { d.transform.eulerAngles = new Vector3(x, 0, z); return d.IsFallDown(); }

    [Fact]
    public void FallDownOnEachSideOfTheAngleThresholdsAndByContacts()
    {
        Play(8);
        var d = DominoAt(2);
        // Before CollisionCnt is set, z stands from 340 through 20 and x from 330 through 30, and
        // one degree past either bound falls.
        Assert.False(FallsDownAt(d, 0, 20)); Assert.True(FallsDownAt(d, 0, 21));
        Assert.False(FallsDownAt(d, 0, 340)); Assert.True(FallsDownAt(d, 0, 339));
        Assert.False(FallsDownAt(d, 30, 0)); Assert.True(FallsDownAt(d, 31, 0));
        Assert.False(FallsDownAt(d, 330, 0)); Assert.True(FallsDownAt(d, 329, 0));
        // With one contact, 6 degrees about z still stands.
        d.CollisionCnt = 1;
        Assert.False(FallsDownAt(d, 0, 6));
        // two contacts: fallen unless standing
        d.CollisionCnt = 2;
        // Two contacts tighten the limits to 5 degrees about z and 10 about x, in both directions.
        Assert.False(FallsDownAt(d, 0, 5)); Assert.True(FallsDownAt(d, 0, 6));
        Assert.False(FallsDownAt(d, 0, 355)); Assert.True(FallsDownAt(d, 0, 354));
        Assert.False(FallsDownAt(d, 10, 0)); Assert.True(FallsDownAt(d, 11, 0));
        Assert.False(FallsDownAt(d, 350, 0)); Assert.True(FallsDownAt(d, 349, 0));
    }

    [Fact]
    public void CollisionsCountHandOnTheCameraAndSparkInPlayball()
    {
        Play(8);
        var d = DominoAt(2);
        // The first hit plays the topple sound, hands the camera to the hit domino and adds one to
        // the topple achievement.
        EngineHost.Hit(d.gameObject, Obj("Domino1"));
        Assert.True(d.soundTopple.isPlaying);
        Assert.Same(d.transform, PlayBallCameraFollow.FollowTarget);
        Assert.Equal(1, PlayerPrefs.GetInt("achievement_progress_ToppleDomino"));
        // Contacts count once per touching object, the target included, and drop by one when an
        // object leaves.
        EngineHost.Hit(d.gameObject, Obj("Domino3"));
        EngineHost.Hit(d.gameObject, Obj("Target"));
        Assert.Equal(2, d.CollisionCnt);
        EngineHost.Leave(d.gameObject, Obj("Domino3"));
        Assert.Equal(1, d.CollisionCnt);
        // A hit between two other dominoes leaves the camera on d.
        EngineHost.Hit(Obj("Domino1"), Obj("Domino3"));
        Assert.Same(d.transform, PlayBallCameraFollow.FollowTarget);
        Assert.Equal(0, Count("WarpYellow(Clone)"));
        // The target hit starts ball play about a second later. After that, a hit moves the camera
        // to the hit domino and drops a WarpYellow spark under Dominos.
        EngineHost.Hit(Obj("Target"), Obj("Domino3"));
        EngineHost.Run(1.1f);
        EngineHost.Hit(Obj("Domino3"), d.gameObject);
        Assert.Same(Obj("Domino3").transform, PlayBallCameraFollow.FollowTarget);
        Assert.NotNull(Obj("Dominos").transform.FindChild("WarpYellow(Clone)"));
    }

    [Fact]
    public void DropKeepsPhysicsOffThenHandsItBack()
    {
        Play(8);
        var a = Get<Animator>("Domino1");
        var rb = a.GetComponent<Rigidbody>();
        var s = new DominoDropState();
        // The state is driven directly with a default state info: entering makes the body
        // kinematic with the Animator on, and leaving turns both off.
        s.OnStateEnter(a, default(AnimatorStateInfo), 0);
        Assert.True(rb.isKinematic && a.enabled);
        s.OnStateExit(a, default(AnimatorStateInfo), 0);
        Assert.False(rb.isKinematic || a.enabled);
    }

    [Fact]
    public void EmblemCollectedThenBackWhenItsDominoIsDestroyed()
    {
        var m = Play(8);
        // Domino1 entering the emblem counts it, plays the pickup sound, spawns one
        // PickupExplodeYellow and turns the emblem's collider and effect off.
        EngineHost.Enter(Obj("Emblem"), Obj("Domino1"));
        Assert.Equal("1", Get<Text>("EmblemCount").text);
        Assert.True(Get<AudioSource>("SoundEmblemPickup").isPlaying);
        Assert.Equal(1, Count("PickupExplodeYellow(Clone)"));
        Assert.False(Get<CapsuleCollider>("Emblem").enabled || On("EmblemEffect"));
        // Destroying the carrying domino gives the emblem back after one frame: the count is 0 and
        // the collider and effect are on again.
        Object.Destroy(Obj("Domino1"));
        EngineHost.Frame();
        Assert.Equal(0, m.CollectedEmblemCnt);
        Assert.Equal("0", Get<Text>("EmblemCount").text);
        Assert.True(Get<CapsuleCollider>("Emblem").enabled && On("EmblemEffect"));
    }

    [Fact]
    public void NoEmblemIsCollectedDuringPlayball()
    {
        var m = Play(8);
        // With ball play started, a domino entering the emblem collects nothing.
        PlaySceneManager.IsPlayballStarted = true;
        EngineHost.Enter(Obj("Emblem"), Obj("Domino3"));
        EngineHost.Run(0.1f);
        Assert.True(m.CollectedEmblemCnt == 0 && On("EmblemEffect"));
    }

    [Fact]
    public void TargetTouchCongratulatesThenPlayballFollows()
    {
        var m = Play(8);
        // Setting mode and the warning are switched on so the target hit can be seen clearing
        // them.
        m.IsSettingDomino = true;
        m.SetWarningBackground(true);
        bool raised = false;
        var t = Get<Target>("Target");
        t.onPlayballStarted.AddListener(() => raised = true);
        EngineHost.Hit(t.gameObject, Obj("Domino3"));
        Assert.True(Get<AudioSource>("SoundCongratulation").isPlaying);
        Assert.True(PlaySceneManager.IsTargetTouched && raised);
        Assert.False(m.IsSettingDomino || On("WarningBackground") || On("PlayPanel"));
        // Completion fires isComplete on both the target Animator and the arrow Animator.
        Assert.Contains("isComplete", t.animTarget.Triggers);
        Assert.Contains("isComplete", t.animArrow.Triggers);
        // The green blast appears between 0.25 and 0.35 s after the hit, with the target effect
        // shown.
        EngineHost.Run(0.25f);
        Assert.Equal(0, Count("HexagonBlastGreen(Clone)"));
        EngineHost.Run(0.1f);
        Assert.NotNull(t.transform.FindChild("HexagonBlastGreen(Clone)"));
        Assert.True(On("TargetEffect"));
        // By 0.9 s ball play has not begun and the effect is hidden; by 1.05 s ball play is on
        // with its camera.
        EngineHost.Run(0.55f);
        Assert.False(PlaySceneManager.IsPlayballStarted || On("PlayBallCamera") || On("TargetEffect"));
        EngineHost.Run(0.15f);
        Assert.True(PlaySceneManager.IsPlayballStarted && On("PlayBallCamera"));
        var cam = Obj("PlayBallCamera").transform;
        float z = cam.position.z;
        // The camera keeps its offset from the followed domino, so moving that domino 5 along z
        // moves the camera 5 along z within one frame.
        PlayBallCameraFollow.FollowTarget.position += new Vector3(0, 0, 5);
        EngineHost.Frame();
        Assert.Equal(z + 5, cam.position.z, 3);
    }

    [Fact]
    public void TargetRunsOnceForTwoHitsHidesEffectAfterEachAndResetRestores()
    {
        Play(8);
        var t = Get<Target>("Target");
        EngineHost.Hit(t.gameObject, Obj("Domino3"));
        EngineHost.Run(0.6f);
        Assert.False(On("TargetEffect"));
        // Reset returns both Animators to Idle, and the effect shows again.
        t.Reset();
        Assert.True(t.animTarget.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.True(t.animArrow.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        EngineHost.Run(0.6f);
        Assert.True(On("TargetEffect"));
        // A second hit after Reset hides the effect again but does not run completion twice,
        // leaving one isComplete and one blast.
        EngineHost.Hit(t.gameObject, Obj("Domino2"));
        EngineHost.Run(1.1f);
        Assert.False(On("TargetEffect"));
        Assert.Equal(new[] { "isComplete" }, t.animTarget.Triggers);
        Assert.Equal(1, Count("HexagonBlastGreen(Clone)"));
    }

    [Fact]
    public void GhostGuidesFollowThePressRotateDropAndHide()
    {
        Play(8);
        var g = Get<GhostDomino>("GhostDomino");
        var drag = Obj("DragPanel");
        // The pointer's screen x and y become world x and z, so the distance guide lands at (100,
        // 0, 200).
        EngineHost.MousePosition = new Vector3(100, 200, 0);
        EngineHost.PointerDown(drag);
        EngineHost.Frame();
        var move = Obj("ghost_guide_distance(Clone)");
        Assert.True(move.activeSelf && move.transform.position == new Vector3(100, 0, 200));
        // Rotating swaps the distance guide for the rotate guide.
        g.OnGhostRotate();
        Assert.True(!move.activeSelf && On("GuideRotate"));
        EngineHost.PointerUp(drag);
        EngineHost.Frame();
        Assert.Contains("isDrop", Get<Animator>("GhostDomino").Triggers);
        // After reloading as stage 1, where the rotate indicator is hidden, rotating no longer
        // shows GuideRotate.
        FTUEManager.Reload(1);
        g.OnGhostMoveBackNForth(Vector3.zero);
        g.OnGhostRotate();
        Assert.False(On("GuideRotate"));
        g.OnGhostMoveBackNForth(Vector3.zero);
        // Touching the target hides the distance guide.
        EngineHost.Hit(Obj("Target"), Obj("Domino3"));
        Assert.False(move.activeSelf);
    }

    [Fact]
    public void DragPanelPressesOnceHoldsLiveReleasesOnceAndDrags()
    {
        Play(8);
        var p = Get<DragPanel>("DragPanel");
        var log = new List<string>();
        p.onPressDown.AddListener(v => log.Add("down" + v));
        p.onPressHold.AddListener(v => log.Add("hold" + v));
        p.onPressUp.AddListener(() => log.Add("up"));
        p.onDragEvent.AddListener(v => log.Add("drag" + v));
        EngineHost.MousePosition = new Vector3(1, 2, 0);
        EngineHost.PointerDown(p.gameObject);
        // Nothing fires on the press itself; the down event comes on the next frame.
        Assert.Empty(log);
        EngineHost.Frame();
        EngineHost.MousePosition = new Vector3(3, 4, 0);
        EngineHost.Frame();
        EngineHost.Frame();
        EngineHost.Drag(p.gameObject, new Vector2(5, 6));
        EngineHost.PointerUp(p.gameObject);
        EngineHost.Frame();
        EngineHost.Frame();
        // The log reads: down at (1, 2) mapped to (1, 0, 2), two holds at the new (3, 4), the
        // drag's own 2D delta, and one up, with nothing from the frames after release.
        Assert.Equal(new[] { "down(1.0, 0.0, 2.0)", "hold(3.0, 0.0, 4.0)", "hold(3.0, 0.0, 4.0)", "drag(5.0, 6.0)", "up" }, log);
    }

    [Fact]
    public void Stage7ShowsItsGuideThatPausesAndResumes()
    {
        Play(7);
        // Stage 7 shows guide 4 with the rotate indicator left visible.
        Assert.True(On("FTUEGuide4") && FTUEManager.IsActive && !FTUEManager.HideRotateIndicator);
        // Pause and Resume switch the FTUEManager object itself off and on.
        FTUEManager.Pause();
        Assert.False(On("FTUEManager"));
        FTUEManager.Resume();
        Assert.True(On("FTUEManager"));
    }

    // active guides, "-" when none is selected, "h" when the rotate guide is hidden
    static string Ftue(int stage, int count)
    {
        FTUEManager.Reload(stage, count);
        string r = FTUEManager.IsActive ? "" : "-";
        for (int i = 1; i <= 4; i++) if (On("FTUEGuide" + i)) r += i;
        // For example, 1h means guide 1 alone with the rotate guide hidden.
        return r + (FTUEManager.HideRotateIndicator ? "h" : "");
    }

    [Fact]
    public void TutorialTableByStageAndDominoCount()
    {
        Play(8);
        // Stage 1 shows guide 1 at 0 or 3 dominoes and guide 2 at 4 or 5. Stage 2 shows guide 3,
        // stage 7 shows guide 4, and stages 6, 8 and 9 show none.
        Assert.Equal("-", Ftue(8, 0));
        Assert.Equal("1h", Ftue(1, 0));
        // Guide 1's tween runs forward at 0 dominoes but not at 3.
        Assert.True(Get<TweenBase>("FTUEGuide1").Forwarded);
        Assert.Equal("1h", Ftue(1, 3));
        Assert.False(Get<TweenBase>("FTUEGuide1").Forwarded);
        Assert.Equal("2h", Ftue(1, 5));
        // Reload switches FTUEText2 back on after it was turned off.
        Get<Text>("FTUEText2").enabled = false;
        Assert.Equal("2h", Ftue(1, 4));
        Assert.True(Get<Text>("FTUEText2").enabled);
        FTUEManager.Pause();
        // Reload also brings a paused manager back on.
        Assert.Equal("3", Ftue(2, 0));
        Assert.True(On("FTUEManager"));
        Assert.Equal("3", Ftue(2, 3));
        Assert.Equal("-", Ftue(6, 0));
        Assert.Equal("4", Ftue(7, 0));
        Assert.Equal("-", Ftue(9, 0));
    }

    [Fact]
    public void MissionConfirmCallsBackOnlyAfterOpenThenHides()
    {
        Play(8);
        int n = 0;
        // A tap before Open neither calls back nor hides the panel.
        EngineHost.Tap(Obj("MissionConfirm"));
        EngineHost.Run(0.5f);
        Assert.True(On("MissionConfirm"));
        MissionConfirm.Open(() => n++);
        // After Open, a tap calls back once straight away, and the panel hides within 0.4 s.
        EngineHost.Tap(Obj("MissionConfirm"));
        Assert.Equal(1, n);
        Assert.True(On("MissionConfirm"));
        EngineHost.Run(0.4f);
        Assert.False(On("MissionConfirm"));
    }
}
