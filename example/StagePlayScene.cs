// The host's part: scene builders standing in for Unity's scene files, which are not written.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    /// <summary>
    /// Number of dominoes built in the play scene; with the loop below they stand at z = 1, 2 and
    /// 3, short of the emblem at z = 4 and the target at z = 6.
    /// </summary>
    public const int PlayDominoCount = 3;

    /// <summary>The play scene: manager, play-ball camera, a short domino path, emblem, target, ghost, tutorial, popups, intro, drag panel.</summary>
    public static PlaySceneManager BuildStagePlay()
    {
        // Returns the SoundManager that Program already built, or builds one when this scene is
        // the first loaded, so the play scene never runs without it.
        BuildSoundManager();
        var m = Make("PlaySceneManager").AddComponent<PlaySceneManager>();
        m.PathBaseHeight = 1f;
        m._dominoHeight = 0.5f;
        // Built inactive: PlaySceneManager.PlayBall is what turns the play-ball camera on.
        var cam = Make("PlayBallCamera", null, false);
        m._playBallCamera = cam.AddComponent<Camera>();
        cam.AddComponent<PlayBallCameraFollow>();
        cam.AddComponent<ColorCorrectionCurves>();
        cam.AddComponent<ScreenCapture>();

        var canvas = Make("PlayCanvas");
        m._warningBg = AddImage("WarningBackground", canvas, false).gameObject;
        m._playPanel = Make("PlayPanel", canvas);
        m._emblemCountText = AddText("EmblemCount", m._playPanel, "0");
        m._undoButtonAnimator = AddImage("UndoButton", m._playPanel).gameObject.AddComponent<Animator>();
        m._undoButtonAnimator.gameObject.AddComponent<AnimatedButton>();

        // Dominoes stand above the "too low" line (PathBaseHeight * 0.9 + _dominoHeight = 1.4).
        var dominos = Make("Dominos");
        // i runs from 1 to PlayDominoCount, giving the names Domino1 to Domino3 and one unit of
        // spacing along z.
        for (int i = 1; i <= PlayDominoCount; i++)
        {
            var d = BuildDomino("Domino" + i, dominos, new Vector3(0, 1.5f, i));
            // Only the first domino starts as the follow target; the static is set here so
            // PlayBallCameraFollow already has a target when its camera becomes active, and it
            // takes its offset from the camera's position at that moment.
            if (i == 1)
            {
                d.IsFollowTarget = true;
                PlayBallCameraFollow.FollowTarget = d.transform;
            }
        }

        var emblem = Make("Emblem").AddComponent<Emblem>();
        emblem.transform.position = new Vector3(0, 1.5f, 4);
        emblem.gameObject.AddComponent<CapsuleCollider>();
        emblem.gameObject.AddComponent<Animator>();
        emblem.goEffect = Make("EmblemEffect", emblem.gameObject);

        var ghost = Make("GhostDomino").AddComponent<GhostDomino>();
        ghost.gameObject.AddComponent<Animator>();
        ghost._goGuideRotate = Make("GuideRotate", ghost.gameObject);

        var target = Make("Target").AddComponent<Target>();
        target.transform.position = new Vector3(0, 1.5f, 6);
        target.gameObject.AddComponent<BoxCollider>();
        target.animTarget = target.gameObject.AddComponent<Animator>();
        target.animArrow = AddAnimator("TargetArrow", target.gameObject);
        target.goEffect = Make("TargetEffect", target.gameObject);
        // When play-ball starts at the target, this listener tells the ghost domino.
        target.onPlayballStarted.AddListener(ghost.OnPlayballStarted);

        var drag = Make("DragPanel", canvas).AddComponent<DragPanel>();
        drag.gameObject.AddComponent<Image>();
        // Press and hold both drive the same ghost movement, so the ghost keeps following while
        // the finger stays down; release hands over to OnDominoTabReleased.
        drag.onPressDown.AddListener(ghost.OnGhostMoveBackNForth);
        drag.onPressHold.AddListener(ghost.OnGhostMoveBackNForth);
        drag.onPressUp.AddListener(ghost.OnDominoTabReleased);

        var ftue = Make("FTUEManager", canvas).AddComponent<FTUEManager>();
        string[] guides = { "DRAG TO PLACE A DOMINO", "KEEP GOING TO THE TARGET", "TAP A DOMINO TO ROTATE IT", "COLLECT THE EMBLEM" };
        // The stage array is sized from the guide texts, so adding a text adds a stage; guide i is
        // named FTUEGuide(i+1) and starts hidden.
        ftue.goFTUEStages = new GameObject[guides.Length];
        for (int i = 0; i < guides.Length; i++)
        {
            var guide = Make("FTUEGuide" + (i + 1), ftue.gameObject, false);
            guide.AddComponent<TweenBase>();
            AddText("FTUEText" + (i + 1), guide, guides[i]);
            ftue.goFTUEStages[i] = guide;
        }

        var mc = Make("MissionConfirm", canvas).AddComponent<MissionConfirm>();
        mc.gameObject.AddComponent<TweenBase>();
        mc.gameObject.AddComponent<Image>();
        // The Button sits on the same object, so a tap on MissionConfirm calls its OnPressed.
        mc.gameObject.AddComponent<Button>().onClick.AddListener(mc.OnPressed);

        var confirm = AddPopup<ConfirmPopup>("ConfirmPopup", "ConfirmPopupWindow", canvas);
        // Title and message start empty at build time.
        confirm.txtTitle = AddText("ConfirmTitle", confirm.goPopup, "");
        confirm.txtMsg = AddText("ConfirmMessage", confirm.goPopup, "");
        AddButton("ConfirmButton", confirm.goPopup, confirm.OnConfirmPressed);
        AddButton("ConfirmCloseButton", confirm.goPopup, confirm.OnClosePressed);

        var exit = AddPopup<ExitPopup>("ExitPopup", "ExitPopupWindow", canvas);
        AddText("ExitMessage", exit.goPopup, "LEAVE THIS STAGE?");
        AddButton("ExitConfirmButton", exit.goPopup, exit.OnConfirmPressed);
        AddButton("ExitCloseButton", exit.goPopup, exit.OnClosePressed);

        // The intro background is a visible canvas image that IntroDomino holds both as an Image
        // and through its own Animator.
        var bg = AddImage("IntroBackground", canvas);
        var intro = Make("IntroDomino").AddComponent<IntroDomino>();
        intro.bgIntro = bg;
        intro.animBgIntro = bg.gameObject.AddComponent<Animator>();
        intro.animIntro = intro.gameObject.AddComponent<Animator>();
        intro.dominoRender = Make("IntroDominoMesh", intro.gameObject).AddComponent<Renderer>();
        intro.goFace = Make("IntroDominoFace", intro.gameObject);
        return m;
    }

    /// <summary>One installed domino: physics, looks, sounds and the collision forwarding wired to it.</summary>
    public static Domino BuildDomino(string name, GameObject parent, Vector3 position)
    {
        var go = Make(name, parent);
        // The tag groups all built dominoes under one name, separate from the name of the Dominos
        // parent object.
        go.tag = "Dominos";
        go.transform.position = position;
        go.AddComponent<Rigidbody>();
        go.AddComponent<Renderer>();
        go.AddComponent<Animator>();
        go.AddComponent<BoxCollider>();
        var d = go.AddComponent<Domino>();
        // The drop and topple sounds are two AudioSources on the same object, told apart only by
        // which field holds each.
        d.soundDrop = go.AddComponent<AudioSource>();
        d.soundTopple = go.AddComponent<AudioSource>();
        var col = go.AddComponent<DominoCollision>();
        // DominoCollision's enter and exit events are forwarded to the Domino on the same object.
        col.onDominoCollisionEnter.AddListener(d.onDominoCollisionEnter);
        col.onDominoCollisionExit.AddListener(d.onDominoCollisionExit);
        return d;
    }
}
