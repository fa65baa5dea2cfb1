/*
 * Tests the stage list scene in the engine host by driving its UI and checking the results. Each
 * test goes through Open: it marks the first run as done, sets the stage to return to, gives star
 * ratings to stages 1 and up, and applies any extra saved data before the scene loads. The tests
 * then tap controls through the helpers and read UI state, the scene load history and the saved
 * game state. The helpers depend on the World base class for Load, Obj and Get.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageListTests : World
{
    // A returning player: first run over, ratings of stages 1.. (default 12 stars), then more saved data.
    static StageListSceneManager Open(System.Action<GameController> more = null, int last = 1, int[] stars = null)
    {
        // With the default of four stages at 3 stars each, the player has 12 stars, which is the
        // cost of group 2 in the tab tests.
        stars = stars ?? new[] { 3, 3, 3, 3 };
        // This is static state read when the scene opens, so it has to be set before Load runs.
        StageListSceneManager.LastStageNumber = last;
        Load("StageList", g =>
        {
            g.IsPlayFirsttime = false;
            // Index 0 of the array rates stage 1, so slot i is stage i + 1.
            for (int i = 0; i < stars.Length; i++) g.UserDataList.Stage[i + 1].StarRating = stars[i];
            if (more != null) more(g);
        });
        return Object.FindObjectOfType<StageListSceneManager>();
    }

    /// <summary>
    /// Advancing 0.1 s after the tap gives any tap-driven transition time to finish before the
    /// asserts run.
    /// </summary>
    static void Tap(string name, int count = 1) { EngineHost.Tap(Obj(name), count); EngineHost.Run(0.1f); }
    static void Escape() { EngineHost.PressKey(KeyCode.Escape); EngineHost.Frame(); }
    static bool On(string name) { return Obj(name).activeInHierarchy; }
    static bool IsOn(string name) { return Get<Toggle>(name).isOn; }
    static GameObject Part(string parent, string child) { return Obj(parent).transform.FindChild(child).gameObject; }
    /// <summary>
    /// This reads activeSelf, not activeInHierarchy, so a tab child counts as shown even when the
    /// tab's parent is inactive.
    /// </summary>
    static bool Tab(int i, string child) { return Part("GroupTab" + i, child).activeSelf; }
    static string Txt(string name) { return Get<Text>(name).text; }
    static bool Enabled(string name) { return Get<Image>(name).enabled; }
    static string Pic(string stage, string child) { return Part(stage, child).GetComponent<Image>().sprite.name; }
    /// <summary>
    /// This is the most recent scene load, which shows where a tap or key press led.
    /// </summary>
    static string Last() { return EngineHost.LoadedScenes[EngineHost.LoadedScenes.Count - 1]; }

    [Fact]
    public void OpenShowsStarsTabsAndLastGroup()
    {
        // Flags 1 and 7 mark groups 2 and 8 as unlocked, which is why only tabs 2 and 8 show their
        // Text.
        Open(g =>
        {
            g.IsStageGroupUnlocked[1] = g.IsStageGroupUnlocked[7] = true;
            g.UserDataList.Stage[48].StarRating = 2;
        }, 12, new[] { 3, 3, 3, 3, 3, 3, 2, 1, 0, 0, 0, 3 });

        // The array adds 6×3 + 2 + 1 + 3 = 24 stars and stage 48 adds 2, so the count is 26 out of
        // 144, or 48 stages at 3 stars each.
        Assert.Equal("26/144", Txt("StarCount"));
        Assert.True(Tab(2, "Text") && Tab(8, "Text") && Tab(3, "UnLockImage") && Tab(4, "LockedImage"));
        Assert.False(Tab(3, "Text") || Tab(2, "UnLockImage") || Tab(2, "LockedImage") || Tab(3, "LockedImage") || Tab(4, "UnLockImage"));
        // Last stage 12 with six stages per group gives (12 − 1) / 6 = 1, which selects tab 2.
        Assert.True(IsOn("GroupTab2"));
        Assert.Equal("StageThumbnail_0007", Pic("Stage1", "StageThumbnail"));
        // Slots 1, 3 and 6 of group 2 are stages 7, 9 and 12, whose ratings are 2, 0 and 3.
        Assert.Equal("Star_2 Star_0 Star_3", Pic("Stage1", "StageStar") + " " + Pic("Stage3", "StageStar") + " " + Pic("Stage6", "StageStar"));
        // No stage is selected yet, so the play button stays hidden.
        Assert.False(On("PlayButton"));
        Assert.True(On("NoAdsButton"));
        Assert.Equal(new[] { "StageList" }, EngineHost.LoadedScenes);
    }

    [Fact]
    public void FirstRunPlaysStageOneOnce()
    {
        // Without Open, the first-run flag keeps its default, so the scene jumps straight to stage
        // 1 and resets the last stage from 7 to 1.
        StageListSceneManager.LastStageNumber = 7;
        Load("StageList");

        Assert.Equal(new[] { "StageList", "StagePlay" }, EngineHost.LoadedScenes);
        Assert.Equal(1, Game.CurrentStageNumber);
        Assert.Equal(1, StageListSceneManager.LastStageNumber);
        // After a reload the scene stays on the list, which shows the first-run flag was saved.
        Reload();
        EngineHost.LoadScene("StageList");
        EngineHost.Run(0.5f);
        Assert.Equal("StageList", Last());
    }

    [Fact]
    public void TabsShowStagesUnlockNeedOrSoon()
    {
        Open();

        Tap("GroupTab2");
        // Group 2 costs 12 stars and the default data holds exactly 12, so the unlock controls
        // appear.
        Assert.True(On("UnlockButton") && On("EnoughStar") && On("LockedDominos") && On("StarRays"));
        Assert.False(On("RequiredMoreStar") || On("UnlockedStageGroup") || On("MoreGamesPanel"));
        Assert.Equal("12", Txt("RequiredStarCount"));
        Tap("GroupTab3");
        Assert.True(On("RequiredMoreStar"));
        Assert.False(On("UnlockButton") || On("EnoughStar") || On("LockedDominos"));
        Assert.Equal("24", Txt("RequiredStarCount"));
        Tap("GroupTab9");
        Assert.Equal("New stages coming soon", Txt("RequiredStarCount"));
        Assert.False(Get<Text>("RequiredStarDesc").enabled);
        Assert.True(On("MoreGamesPanel") && On("MoreGames3"));
        // slots whose thumbnail or mission file is missing are locked
        string res = System.AppContext.BaseDirectory + "Resources/";
        string[] gone = { res + "Image/2_StageList/StageThumbnail/StageThumbnail_0005.png", res + "StageXML/Stage_0006.xml" };
        foreach (var f in gone) System.IO.File.Move(f, f + ".gone");
        try { Tap("GroupTab1"); Tap("Stage6"); }
        finally { foreach (var f in gone) System.IO.File.Move(f + ".gone", f); }
        Assert.True(On("UnlockedStageGroup"));
        // Tapping a slot that can't be used opens no mission panel.
        Assert.False(On("LockedStageGroup") || On("MissionPanel") || Get<Toggle>("Stage5").interactable || Get<Toggle>("Stage6").interactable);
        Assert.Equal("StageThumbnail_0001", Pic("Stage1", "StageThumbnail"));
        Assert.Equal("StageThumbnail_Locked", Pic("Stage6", "StageThumbnail"));
    }

    [Fact]
    public void SwipeMovesOneTabStopsAtEnds()
    {
        var m = Open();

        // The scene opens on tab 1, so swiping back stays there.
        m.OnSwipeGroup(true);
        Assert.True(IsOn("GroupTab1"));
        m.OnSwipeGroup(false);
        Assert.True(IsOn("GroupTab2") && On("UnlockButton"));
        Tap("GroupTab4");
        // Between tabs 4 and 5 the tab strip jumps from position 0 to position 1.
        Assert.Equal(0, m.pageGroup.horizontalNormalizedPosition);
        m.OnSwipeGroup(false);
        Assert.True(IsOn("GroupTab5"));
        Assert.Equal(1, m.pageGroup.horizontalNormalizedPosition);
        Tap("GroupTab9");
        // Tab 9 is the last tab, so swiping forward does nothing.
        m.OnSwipeGroup(false);
        Assert.True(IsOn("GroupTab9"));
        m.OnSwipeGroup(true);
        Assert.True(IsOn("GroupTab8") && On("RequiredMoreStar"));
    }

    [Fact]
    public void StageShowsMissionsIconsTicks()
    {
        // Missions 1 and 3 of stage 2 are cleared, so only those two show a check.
        Open(g => g.UserDataList.Stage[2]._isMissionCleared = new[] { true, false, true });

        Tap("Stage2");
        Assert.Equal("CLEAR THE STAGE", Txt("MissionTitle1"));
        Assert.Equal("USE 14 DOMINOES OR FEWER", Txt("MissionTitle2"));
        Assert.Equal("COLLECT 3 GEMS", Txt("MissionTitle3"));
        Assert.True(Enabled("MissionDominoIcon2") && Enabled("MissionGemIcon3") && Enabled("MissionCheck1") && Enabled("MissionCheck3"));
        Assert.False(Enabled("MissionGemIcon1") || Enabled("MissionDominoIcon1") || Enabled("MissionGemIcon2") || Enabled("MissionDominoIcon3") || Enabled("MissionCheck2"));
        Assert.Equal(Color.yellow, Get<Text>("MissionTitle1").color);
        Assert.Equal(Color.white, Get<Text>("MissionTitle2").color);
        Assert.True(On("MissionPanel") && On("PlayButton"));
    }

    [Fact]
    public void PlayOrDoubleTapLoadsStage()
    {
        var m = Open();
        // Pressing play before any stage is selected loads nothing.
        m.ClickPlayButton();
        Assert.Equal(new[] { "StageList" }, EngineHost.LoadedScenes);

        Tap("Stage3");
        var play = Get<Button>("PlayButton");
        var item = Get<StageListItem>("Stage1");
        Tap("PlayButton");
        Assert.Equal("StagePlay", Last());
        Assert.Equal(3, Game.CurrentStageNumber);
        // After play starts, both the play button and the stage slots are disabled, so a second
        // tap can't start another load.
        Assert.False(play.interactable || item.interactable);

        Open();
        // A double tap on a slot loads it directly and records it as the last stage.
        Tap("Stage5", 2);
        Assert.Equal("StagePlay", Last());
        Assert.Equal(5, Game.CurrentStageNumber);
        Assert.Equal(5, StageListSceneManager.LastStageNumber);
    }

    [Fact]
    public void UnlockFlashesOpensAndRewards()
    {
        // Eight stages at 3 stars give 24 stars, which is enough for group 2 at 12 and group 3 at
        // 24.
        Open(g => g.UserDominoCount = 3, 1, new[] { 3, 3, 3, 3, 3, 3, 3, 3 });
        Tap("GroupTab2");

        Tap("UnlockButton");
        EngineHost.Run(0.3f);
        var fader = Get<Image>("Fader");
        // The unlock happens during a blue flash: at 0.3 s the fader is still visible and the
        // group is not yet unlocked.
        Assert.True(fader.gameObject.activeSelf && fader.color.b == 1 && fader.color.a > 0.3f);
        Assert.False(Game.IsStageGroupUnlocked[1]);
        EngineHost.Run(0.4f);
        Assert.True(Game.IsStageGroupUnlocked[1]);
        // Unlocking group 2 adds 10 dominoes, so 3 becomes 13.
        Assert.Equal(13, Game.UserDominoCount);
        Assert.Equal("+10", Txt("MessageCount"));
        Assert.True(On("MessageText") && Tab(2, "Text") && On("UnlockedStageGroup"));
        Assert.Equal("StageThumbnail_0007", Pic("Stage1", "StageThumbnail"));
        EngineHost.Run(1.5f);
        Assert.False(fader.gameObject.activeSelf || On("MessageText"));
        Tap("GroupTab3");
        Tap("UnlockButton");
        EngineHost.Run(1);
        Reload();
        Assert.True(Game.IsStageGroupUnlocked[1] && Game.IsStageGroupUnlocked[2]);
        // Group 3 adds 15 more, so 13 becomes 28, and the reload shows both the unlocks and the
        // count were saved.
        Assert.Equal(28, Game.UserDominoCount);
    }

    [Fact]
    public void RemoveAdsUnpaidCloseEscape()
    {
        Open();

        Tap("NoAdsButton");
        Assert.True(On("RemoveAdsPopup"));
        Tap("BuyRemoveAdsButton");
        Assert.True(On("RemoveAdsPopup"));
        Assert.False(Game.IsRemoveAdPurchased);
        Tap("CloseRemoveAdsButton");
        Assert.False(On("RemoveAdsPopup"));
        Assert.True(On("NoAdsButton"));
        Tap("NoAdsButton");
        // The first Escape only closes the popup, and the second one goes back to the title scene.
        Escape();
        Assert.False(On("RemoveAdsPopup"));
        Assert.Equal("StageList", Last());
        Escape();
        Assert.Equal("Title", Last());

        // owned by the test: buying closes the panel, its callback hides the button
        Open();
        // Once the product is owned, the purchase succeeds, so the popup closes and the button is
        // hidden.
        Billing.Store.Own(IAPManager.REMOVE_ADS_PRODUCT_ID);
        Tap("NoAdsButton");
        Tap("BuyRemoveAdsButton");
        Assert.False(On("RemoveAdsPopup") || On("NoAdsButton"));
        Reload();
        Assert.True(Game.IsRemoveAdPurchased);
        Load("StageList");
        Assert.False(On("NoAdsButton"));
    }

    [Fact]
    public void MoreGamesOpenLinksOnce()
    {
        Open();
        Tap("GroupTab9");

        Tap("MoreGames3");
        Tap("MoreGames3");
        // MoreGames1 is invoked directly instead of tapped, and it still opens its link only once.
        Get<Button>("MoreGames1").onClick.Invoke();
        Assert.Equal(new[] { "http://link.example/more-games-2", "http://link.example/more-games-1" }, EngineHost.OpenedUrls);
        // Each link button turns non-interactable after its first use, so the second tap on
        // MoreGames3 adds no link.
        Assert.False(Get<Button>("MoreGames3").interactable || Get<Button>("MoreGames1").interactable);
    }

    [Fact]
    public void DominoPressAnimatesAndSounds()
    {
        Open();
        Assert.False(Get<AudioSource>("SoundButtonPressed1").isPlaying);

        Tap("Domino");
        // A tap on the domino fires the animator trigger and plays the press sound.
        Assert.Contains("pressed", Get<Animator>("Domino").Triggers);
        Assert.True(Get<AudioSource>("SoundButtonPressed1").isPlaying);
    }
}
