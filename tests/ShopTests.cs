/*
 * Drives the Shop scene by taps, key presses and engine runs, and checks what it shows and what a
 * reload reads back: counts, skin cards per page, the active skin, buying dominoes, the 50-diamond
 * gacha, restoring purchases, Escape and achievement reports. Open saves a starting state and
 * loads the scene; each tap is followed by a run so the scene's timed steps finish before the
 * asserts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class ShopTests : World
{
    /// <summary>
    /// skins are owned ids added to the saved list and active is the saved active id; half a second
    /// of run lets the scene start before its manager is fetched.
    /// </summary>
    static ShopSceneManager Open(int diamonds, int active = 0, params int[] skins)
    {
        Load("Shop", g =>
        {
            g.UserDiamondCount = diamonds;
            g.UserDominoCount = 4;
            g.UserDominoSkinList.AddRange(skins);
            g.UserActiveDominoSkinId = active;
        });
        EngineHost.Run(0.5f);
        return Get<ShopSceneManager>("ShopSceneManager");
    }

    static void Tap(string name, float wait = 1f) { EngineHost.Tap(Obj(name)); EngineHost.Run(wait); }
    static string Txt(string name) { return Get<Text>(name).text; }
    static DominoSkin Card(int i) { return Get<DominoSkin>("Skin" + i); }
    static bool Shown(string name) { return Obj(name).activeInHierarchy; }
    static bool On(string name) { return Get<Toggle>(name).isOn; }
    static bool State(int card, string s) { return Card(card)._animator.GetCurrentAnimatorStateInfo(0).IsName(s); }
    static bool Effect() { return Get<ColorCorrectionCurves>("MainCamera").enabled; }
    /// <summary>
    /// A controller built after the reset knows only what was saved.
    /// </summary>
    static GameController Reloaded() { EngineHost.Reset(); Game.Init(); return Game; }

    // Taps the box of the open gacha and returns the skin id drawn, read from the result's texture.
    static int Draw()
    {
        Tap("GachaBox", 1.2f);
        // The skin id is the number after the first seven characters of the result mesh's texture
        // name.
        return int.Parse(Get<Renderer>("GachaResultDominoMesh").material.mainTexture.name.Substring(7));
    }

    [Fact]
    public void OpenShowsCountsCardsAndActiveCheck()
    {
        // 230 diamonds, active and owned skin 3. On page 1 card i shows id i-1, so card 4 is id 3
        // (ROBOT, checked) and card 2 is id 1, not owned, hence locked and shown as ???.
        Open(230, 3, 3);
        Assert.Equal("x230", Txt("DiamondCount"));
        Assert.Equal("4", Txt("DominoCount"));
        for (int i = 1; i <= 6; i++) Assert.True(Shown("Skin" + i));
        Assert.Equal("CLASSIC", Txt("SkinName1"));
        Assert.Equal("ROBOT", Txt("SkinName4"));
        Assert.Equal("???", Txt("SkinName2"));
        Assert.False(Card(2)._toggle.interactable);
        Assert.Equal(Card(2).DOMINO_SKIN_COLOR_LOCKED, Card(2).icon.color);
        Assert.Equal(Color.white, Card(4).icon.color);
        Assert.True(Shown("SkinCheck4"));
        Assert.False(Shown("SkinCheck1"));
        Assert.False(Shown("RestoreButton"));
    }

    [Fact]
    public void PageTabsAndSwipesShowThatPagesIds()
    {
        var m = Open(0, 0, 7);
        Tap("Page2");
        // Page p holds ids 6(p-1) to 6(p-1)+5, so on page 2 card 2 is the owned id 7.
        for (int i = 1; i <= 6; i++) Assert.Equal(5 + i, Card(i).SkinId);
        Assert.Equal("???", Txt("SkinName1"));
        Assert.Equal("CHEF", Txt("SkinName2"));
        Tap("Page3");   // ids 12..17 have no skin: the 999 placeholder, hidden
        for (int i = 1; i <= 6; i++) Assert.True(Card(i).SkinId == 999 && !Shown("Skin" + i));
        // false at the last page stays there; true steps 3, 2, 1 and then stays on page 1.
        m.OnSwipeGroup(false);
        Assert.True(On("Page3"));
        m.OnSwipeGroup(true);
        m.OnSwipeGroup(true);
        m.OnSwipeGroup(true);
        EngineHost.Run(1f);
        Assert.True(On("Page1"));
        Assert.Equal("CLASSIC", Txt("SkinName1"));
    }

    [Fact]
    public void TappingAnOwnedCardMakesItActiveAndSaved()
    {
        Open(0, 0, 3);
        Tap("Skin1");
        Tap("Skin4");
        Assert.True(State(4, "Selected") && On("Skin4") && Shown("SkinCheck4"));
        Assert.True(State(1, "Idle") && !Shown("SkinCheck1"));
        Tap("Skin2");   // locked
        Assert.False(On("Skin2"));
        Assert.True(On("Skin4"));
        // Card 4 is id 3 and the locked tap changed nothing, so 3 is saved.
        Assert.Equal(3, Reloaded().UserActiveDominoSkinId);
    }

    [Fact]
    public void BuyingDominoesTakes100Diamonds()
    {
        Open(100);
        Tap("BuyDominoButton");
        Assert.Equal("x0", Txt("DiamondCount"));
        // 100 diamonds buy 10 dominoes: 100 becomes 0, 4 becomes 14, and the domino achievement
        // progress gains 10.
        Assert.Equal("14", Txt("DominoCount"));
        var g = Reloaded();
        Assert.Equal(0, g.UserDiamondCount);
        Assert.Equal(14, g.UserDominoCount);
        Assert.Equal(10, PlayerPrefs.GetInt("achievement_progress_GetDomino"));
    }

    [Fact]
    public void GachaAddsNewSkinsUseThisAndGetMore()
    {
        Open(100);
        Tap("UnlockSkinButton");
        Assert.True(Time.timeScale == 2 && Effect() && Shown("GachaBox"));
        int a = Draw();
        Assert.Equal(Game.DominoSkinNameDictionary[a] + " IS HERE!", Txt("GachaResultText"));
        Assert.Equal("GachaResultFace", Obj("face_" + a + "(Clone)").transform.parent.name);
        // Each draw costs 50: 100 leaves 50, still enough, so Get More shows; the second draw
        // leaves 0 and hides it.
        Assert.Equal("x50", Txt("GachaGemCount"));
        Assert.True(Shown("GetMoreButton"));
        Tap("GetMoreButton");
        int b = Draw();
        Assert.False(Shown("GetMoreButton"));
        Tap("UseThisDominoButton", 0);
        Tap("BackButton");
        Assert.True(Time.timeScale == 1 && !Effect() && !GachaPanel.IsOpen);
        Assert.Equal("x0", Txt("DiamondCount"));
        // The page after Back holds the drawn id, at id/6 + 1: id 7 gives page 2.
        Assert.True(On("Page" + (b / 6 + 1)));
        var g = Reloaded();
        Assert.Equal(b, g.UserActiveDominoSkinId);
        Assert.Equal(a == b ? new List<int> { 0, a } : new List<int> { 0, a, b }, g.UserDominoSkinList);
        // 2 in both branches of the list check, so a repeated draw also counts here.
        Assert.Equal(2, PlayerPrefs.GetInt("achievement_progress_CollectSkin"));
    }

    [Fact]
    public void DrawsStayWithin1To11AndNeverAddASkinTwice()
    {
        // 3000 pays for exactly 60 draws of 50; with only ids 1 to 11, most draws repeat and the
        // list grows only by new ids beside skin 0.
        Open(50 * 60);
        Tap("UnlockSkinButton");
        var drawn = new HashSet<int>();
        for (int n = 0; n < 60; n++)
        {
            if (n > 0) Tap("GetMoreButton", 0.2f);
            int id = Draw();
            Assert.InRange(id, 1, 11);
            drawn.Add(id);
            Assert.Equal(drawn.Count + 1, Game.UserDominoSkinList.Count);
        }
        Assert.Equal(0, Game.UserDiamondCount);
    }

    [Fact]
    public void JustUnderAThresholdNothingHappens()
    {
        // 99 is one short of 100, so no dominoes are bought; one draw leaves 49, below the 50 that
        // Get More and a new gacha need.
        Open(99);
        Tap("BuyDominoButton");
        Assert.Equal("x99", Txt("DiamondCount"));
        Assert.Equal(4, Game.UserDominoCount);
        Tap("UnlockSkinButton");
        Draw();
        Assert.False(Shown("GetMoreButton"));   // 49 left
        Tap("BackButton");
        Tap("UnlockSkinButton");
        Assert.False(GachaPanel.IsOpen);
        Assert.Equal(1, Time.timeScale);
        Game.UserDiamondCount = 50;
        Tap("UnlockSkinButton");
        Assert.True(GachaPanel.IsOpen);
    }

    [Fact]
    public void RestoreSetsRemoveAdsOnlyWhenTheStoreOwnsIt()
    {
        // The stub store owns nothing at first, so restore and purchase leave remove-ads off; once
        // it owns the product, restore sets it and the save keeps it.
        var m = Open(0);
        m.OnRestorePressed();
        Singleton<IAPManager>.Instance.BuyRemoveAds();
        Assert.False(Game.IsRemoveAdPurchased);
        Billing.Store.Own(IAPManager.REMOVE_ADS_PRODUCT_ID);
        m.OnRestorePressed();
        Assert.True(Reloaded().IsRemoveAdPurchased);
    }

    [Fact]
    public void EscapeClosesTheGachaOnTheActivePageThenGoesToTitle()
    {
        // Active skin 7 is card 2 on page 2, so closing the gacha with Escape returns there; a
        // second Escape loads Title after one frame.
        Open(50, 7, 7);
        Tap("UnlockSkinButton");
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Run(1f);
        Assert.True(!GachaPanel.IsOpen && Time.timeScale == 1 && !Effect());
        Assert.True(On("Page2") && Shown("SkinCheck2"));
        Assert.Equal(new List<string> { "Shop" }, EngineHost.LoadedScenes);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.Equal("Title", EngineHost.LoadedScenes[1]);
    }

    static int Reports(string key) { return EngineHost.Logs.FindAll(l => l.StartsWith("Achievement " + key + " ")).Count; }

    [Fact]
    public void AchievementsReportOnceAtTheirGoal()
    {
        var s = Singleton<SocialManager>.Instance;
        // collect_3_skins reports on the third call only and 90 dominoes miss 100; after the reset
        // progress carries over, so 90 + 10 and 4 + 7 skins each report once and collect_3_skins
        // does not repeat.
        s.AchieveCollectSkin();
        s.AchieveCollectSkin();
        s.AchieveGetDomino(90);
        Assert.Equal(0, Reports("collect_3_skins"));
        s.AchieveCollectSkin();
        s.AchieveCollectSkin();
        Assert.Equal(1, Reports("collect_3_skins"));
        EngineHost.Reset();   // a later session
        s = Singleton<SocialManager>.Instance;
        s.AchieveGetDomino(10);
        for (int i = 0; i < 7; i++) s.AchieveCollectSkin();
        Assert.Equal(0, Reports("collect_3_skins"));
        Assert.Equal(1, Reports("get_100_dominoes"));
        Assert.Equal(1, Reports("collect_11_skins"));
    }
}
