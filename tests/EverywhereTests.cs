/*
 * Drives shared UI and service pieces through EngineHost input and time steps and checks the state
 * they leave behind. The pieces are the undo button's press, release and delayed click, the
 * confirm and exit popups with their switching of the colour correction, the sound manager's
 * fades, clamps and saved volumes, screen capture of a band, and rewarded video answers. _start,
 * _click and _click2 count the undo button's three callbacks, and _got records popup and video
 * answers in arrival order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class EverywhereTests : World
{
    int _start, _click, _click2;
    readonly List<bool> _got = new List<bool>();

    /// <summary>
    /// Loads StagePlay and hooks all three undo button callbacks to the counters; onClick2 is a
    /// plain delegate that is set, not a listener.
    /// </summary>
    AnimatedButton Undo()
    {
        Load("StagePlay");
        var b = Get<AnimatedButton>("UndoButton");
        b.OnClickStart.AddListener(() => _start++);
        b.onClick.AddListener(() => _click++);
        b.onClick2 = () => _click2++;
        return b;
    }

    static string Last(AnimatedButton b)
    {
        var t = b.GetComponent<Animator>().Triggers;
        return t[t.Count - 1];
    }

    [Fact]
    public void AnimatedButtonStartsOnPressAndClicksASecondAfterRelease()
    {
        var b = Undo();
        EngineHost.PointerDown(b.gameObject);
        Assert.Equal(1, _start);
        Assert.Equal("Pressed", Last(b));
        EngineHost.PointerUp(b.gameObject);
        Assert.False(b.interactable);
        Assert.Equal("Released", Last(b));
        EngineHost.Run(0.9f);
        Assert.Equal(0, _click);
        EngineHost.Run(0.2f);
        Assert.Equal(1, _click);
        Assert.Equal(1, _click2);
        Assert.True(b.interactable);
    }

    [Fact]
    public void ButtonLockedUnmatchedDisabledAndOneClickPerRelease()
    {
        var b = Undo();
        EngineHost.PointerUp(b.gameObject);
        Assert.Equal("Canceled", Last(b));
        // After the unmatched release gave Canceled, only one press of the two quick taps counts,
        // and the last trigger stays Canceled. Three seconds later just one click of each kind has
        // arrived.
        EngineHost.Tap(b.gameObject);
        EngineHost.Tap(b.gameObject);
        Assert.Equal("Canceled", Last(b));
        Assert.Equal(1, _start);
        Assert.True(b.interactable);
        EngineHost.Run(3f);
        Assert.Equal(1, _click);
        Assert.Equal(1, _click2);
        // Deactivating the button puts a pressed-down scale back to one, checked with Vector3's
        // approximate equality.
        b.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        b.gameObject.SetActive(false);
        Assert.True(b.transform.localScale == Vector3.one);
    }

    [Fact]
    public void PopupsShowTheirTextsAnswerOnceAndSwitchTheColourEffect()
    {
        Load("StagePlay");
        var ccc = Get<ColorCorrectionCurves>("PlayBallCamera");
        // Opening sets both texts, raises IsOpen and HASPOPUP and turns the colour correction off.
        // Confirming answers true, closes the popup and turns the colour correction back on.
        ConfirmPopup.Open("FAILED", "Again?", _got.Add);
        Assert.Equal("FAILED", Get<Text>("ConfirmTitle").text);
        Assert.Equal("Again?", Get<Text>("ConfirmMessage").text);
        Assert.True(ConfirmPopup.IsOpen && BasePopup.HASPOPUP);
        Assert.False(ccc.enabled);
        EngineHost.Tap(Obj("ConfirmButton"));
        Assert.False(ConfirmPopup.IsOpen || BasePopup.HASPOPUP);
        Assert.True(ccc.enabled);
        ExitPopup.Open(_got.Add);
        Assert.True(ExitPopup.IsOpen);
        EngineHost.Tap(Obj("ExitConfirmButton"));
        ExitPopup.Open(_got.Add);
        EngineHost.Tap(Obj("ExitCloseButton"));
        ExitPopup.Open(_got.Add);
        ExitPopup.Close();
        Assert.False(ExitPopup.IsOpen);
        // The answers so far are confirm true, exit confirm true and exit close false; the plain
        // ExitPopup.Close adds none.
        Assert.Equal(new[] { true, true, false }, _got);
        BasePopup<ExitPopup>.Open();
        Assert.True(ExitPopup.IsOpen);
        BasePopup<ExitPopup>.Close();
        Assert.False(ExitPopup.IsOpen);
    }

    [Fact]
    public void ConfirmCloseAnswersFalseAndFlagOnlyClearedByVisiblePopup()
    {
        Load("StagePlay");
        var ccc = Get<ColorCorrectionCurves>("PlayBallCamera");
        ConfirmPopup.Open("", "", _got.Add);
        // Closing a popup that is not open leaves HASPOPUP set. Only the confirm popup's own close
        // button clears it, and that button answers false.
        ExitPopup.Close();
        Assert.True(BasePopup.HASPOPUP);
        EngineHost.Tap(Obj("ConfirmCloseButton"));
        Assert.Equal(new[] { false }, _got);
        Assert.False(ConfirmPopup.IsOpen || BasePopup.HASPOPUP);
        Assert.True(ccc.enabled);
    }

    [Fact]
    public void MusicFadesInClosesAndReopensAndEffectsPlay()
    {
        var sm = Singleton<SoundManager>.Instance;
        var bgm = sm.GetComponent<AudioSource>();
        // Music fades in: after 0.2 s the volume is between 0.01 and 0.59, and after 2.7 s it
        // rests at 0.6 with the listener at 1.
        EngineHost.Run(0.2f);
        Assert.InRange(bgm.volume, 0.01f, 0.59f);
        EngineHost.Run(2.5f);
        Assert.Equal(0.6f, bgm.volume, 3);
        Assert.Equal(1f, AudioListener.volume, 3);
        SoundManager.Congratulation();
        SoundManager.PlayButtonPressed(9);
        Assert.True(sm.soundCongratulation.isPlaying);
        sm.OpenLobbyBGM();
        EngineHost.Run(0.6f);
        Assert.Equal("MainBGM", bgm.clip.name);
        sm.SetMusicPause();
        Assert.False(bgm.isPlaying);
        sm.SetMusicResume();
        Assert.True(bgm.isPlaying);
        // CloseMusic fades to zero, then stops and clears the clip. SoundFadeOut takes the gacha
        // sound to zero as well.
        sm.CloseMusic();
        sm.SoundFadeOut(0.5f, sm.soundGachaOpen);
        EngineHost.Run(2.5f);
        Assert.True(bgm.volume == 0f && !bgm.isPlaying && bgm.clip == null);
        Assert.Equal(0f, sm.soundGachaOpen.volume);
        sm.OpenLobbyBGM();      // after a close: fades in again
        EngineHost.Run(2.5f);
        Assert.Equal(0.6f, bgm.volume, 3);
        sm.CloseMusic();
        sm.OpenLobbyBGM();      // opened again while the close fades: keeps playing
        EngineHost.Run(2.5f);
        Assert.True(bgm.isPlaying && bgm.clip != null);
        Assert.Equal(0.6f, bgm.volume, 3);
    }

    [Fact]
    public void SoundClampsSkipsSameValueAndStartsFromSavedKeys()
    {
        var sm = Singleton<SoundManager>.Instance;
        // SetSound(2) is clamped to 1 and SetMusic(5) to 0.6 before they are saved under sound_on
        // and music_on.
        sm.SetSound(0.5f);
        sm.SetSound(2f);
        sm.SetMusic(5f);
        Assert.Equal(1f, PlayerPrefs.GetFloat("sound_on"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("music_on"));
        EngineHost.Run(3f);
        PlayerPrefs.SetFloat("sound_on", 0.3f);
        AudioListener.volume = 0.5f;
        // With the manager already at 1, SetSound(1) changes nothing, so the edited key and the
        // listener volume both stay as they are.
        sm.SetSound(1f);
        EngineHost.Run(1.5f);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("sound_on"));
        Assert.Equal(0.5f, AudioListener.volume);
        PlayerPrefs.SetFloat("music_on", 0.2f);
        // A rebuilt sound manager starts from the saved keys, giving listener 0.3 and music fading
        // to 0.2.
        UnityEngine.Object.Destroy(sm.gameObject);
        var bgm = Scenes.BuildSoundManager().GetComponent<AudioSource>();
        EngineHost.Run(2.5f);
        Assert.Equal(0.3f, AudioListener.volume, 3);
        Assert.Equal(0.2f, bgm.volume, 3);
    }

    static ScreenCapture Capture(float min, bool rotate)
    {
        var px = new Color32[4 * 6];
        // Pixel i of the 4 by 6 screen gets red = i % 4 and green = i / 4, so each pixel carries
        // its own x and y. Pixel 13, for instance, holds (1, 3).
        for (int i = 0; i < px.Length; i++) px[i] = new Color32((byte)(i % 4), (byte)(i / 4), 0, 255);
        EngineHost.SetScreen(4, 6, px);
        Load("StagePlay");
        Assert.False(ScreenCapture.StartCapture());
        SceneSingleton<PlaySceneManager>.Instance.PlayBall();
        var sc = ScreenCapture._instance;
        sc.heightMin = min;
        sc.rotateTex = rotate;
        Assert.True(ScreenCapture.StartCapture());
        Assert.False(ScreenCapture.EndCapture);
        EngineHost.Frame();
        Assert.True(ScreenCapture.EndCapture);
        return sc;
    }

    // Each texture pixel (x, y) must hold the screen pixel f(x, y).
    static void AssertPixels(int w, int h, Func<int, int, (int, int)> f)
    {
        var t = ScreenCapture.CapturedTex;
        Assert.Equal((w, h), (t.width, t.height));
        var p = t.GetPixels32();
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                Assert.Equal(f(x, y), (p[x + y * w].r, p[x + y * w].g));
    }

    [Fact]
    public void CaptureTakesTheBandAndRotatesIt()
    {
        var sc = Capture(0.5f, false);
        // heightMin 0.5 on six rows gives a band of three rows, screen rows 3 to 5, copied as they
        // are. When rotated, texture pixel (x, y) of the 3 by 4 result holds screen pixel (y, 5 -
        // x), so (0, 0) holds (0, 5).
        AssertPixels(4, 3, (x, y) => (x, y + 3));
        sc.rotateTex = true;
        ScreenCapture.StartCapture();
        EngineHost.Frame();
        AssertPixels(3, 4, (x, y) => (y, 5 - x));
    }

    List<bool> Video(params Action[] sdk)
    {
        // Clears earlier answers, asks for a rewarded video, then raises the given SDK events in
        // order.
        _got.Clear();
        Singleton<AdManager>.Instance.ShowRewardedVideo(_got.Add);
        foreach (var a in sdk) a();
        return _got;
    }

    [Fact]
    public void RewardedVideoWatchedToTheEndAnswersTrueOnce()
    {
        // A video end followed by two closes still answers true only once and counts one shown
        // video.
        Assert.Equal(new[] { true }, Video(SupersonicEvents.RaiseVideoEnd, SupersonicEvents.RaiseRewardedVideoAdClosed, SupersonicEvents.RaiseRewardedVideoAdClosed));
        Assert.Equal(1, Supersonic.Agent.ShownVideos);
    }

    [Fact]
    public void VideoRewardedTrueSkippedOrFailedFalse()
    {
        Assert.Equal(new[] { true }, Video(() => SupersonicEvents.RaiseRewardedVideoAdRewarded("p"), SupersonicEvents.RaiseRewardedVideoAdClosed));
        // A close with no reward answers false, and so does an init failure.
        Assert.Equal(new[] { false }, Video(SupersonicEvents.RaiseRewardedVideoAdClosed));
        Assert.Equal(new[] { false }, Video(() => SupersonicEvents.RaiseRewardedVideoInitFail("no fill")));
    }
}
