// The host's part: scene builders standing in for Unity's scene files, which are not written.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The stage list: 8 group tabs and a special one, six stages, the mission panel, lock views, more games, remove ads.</summary>
    public static StageListSceneManager BuildStageList()
    {
        BuildSoundManager();
        var m = Make("StageListSceneManager").AddComponent<StageListSceneManager>();
        var canvas = Make("StageListCanvas");
        // The star count starts as the literal text 0/144.
        m._starCountText = AddText("StarCount", canvas, "0/144");

        var tabs = Make("GroupTabs", canvas);
        m.pageGroup = tabs.AddComponent<ScrollRect>();
        var tabGroup = tabs.AddComponent<ToggleGroup>();
        // Nine tabs, where tab i gets the value i + 1 for SelectStageGroup, so groups are numbered
        // from 1 here, unlike the shop's 0-based page tabs.
        m._stageGroups = new Toggle[9];
        for (int i = 0; i < 9; i++)
        {
            var tab = AddPageTab("GroupTab" + (i + 1), tabs, tabGroup, i + 1, m.SelectStageGroup);
            AddText("Text", tab.gameObject, (i + 1).ToString());
            // both lock images start hidden: DrawStageGroup shows at most one of them
            AddImage("UnLockImage", tab.gameObject, false);
            AddImage("LockedImage", tab.gameObject, false);
            m._stageGroups[i] = tab;
        }

        var unlocked = Make("UnlockedStageGroup", canvas);
        m._unLockedStageGroup = unlocked;
        m._stageToggleGroup = unlocked.AddComponent<ToggleGroup>();
        // The stage slots are written into m._stages by index without creating the array, so the
        // manager must already hold an array at least STAGE_COUNT_PER_SCREEN long or this
        // assignment throws.
        for (int i = 0; i < StageListSceneManager.STAGE_COUNT_PER_SCREEN; i++)
        {
            var stage = AddToggle("Stage" + (i + 1), unlocked, m._stageToggleGroup).gameObject;
            // Each StageListItem gets its 0-based slot, from 0 to STAGE_COUNT_PER_SCREEN - 1.
            stage.AddComponent<StageListItem>()._stageIdx = i;
            AddImage("StageThumbnail", stage);
            AddImage("StageStar", stage);
            m._stages[i] = stage;
        }

        var mission = Make("MissionPanel", canvas);
        m._missionPanel = mission;
        m._missionTexts = new MissionText[3];
        // Missions are named from 1 to 3 but stored at index i - 1.
        for (int i = 1; i <= 3; i++)
        {
            var mt = Make("MissionText" + i, mission).AddComponent<MissionText>();
            mt.checkmark = AddImage("MissionCheck" + i, mt.gameObject);
            mt.mission = AddText("MissionTitle" + i, mt.gameObject, "");
            var icons = Make("MissionIcons" + i, mt.gameObject);
            // Icon order here is gem then domino, while the message text below uses domino then
            // gem.
            mt.icons = new[] { AddImage("MissionGemIcon" + i, icons), AddImage("MissionDominoIcon" + i, icons) };
            // iconRect sits on the icon container and textRect on the mission title text.
            mt.iconRect = icons.AddComponent<RectTransform>();
            mt.textRect = mt.mission.GetComponent<RectTransform>();
            m._missionTexts[i - 1] = mt;
        }
        m.playButton = AddButton("PlayButton", canvas, m.ClickPlayButton);

        // The whole locked view starts hidden. The star rays, reward dominos and both star-state
        // panels under it are active, so they show as soon as it is shown.
        var locked = Make("LockedStageGroup", canvas, false);
        m._lockedStageGroup = locked;
        m._requiredStarCountText = AddText("RequiredStarCount", locked, "");
        m._requiredStartDescText = AddText("RequiredStarDesc", locked, "STARS TO UNLOCK");
        m._StarRaysBacking = AddImage("StarRays", locked).gameObject;
        m._lockedDominos = Make("LockedDominos", locked);
        AddText("RewardText", m._lockedDominos, "REWARD");
        m._requiredMoreStar = Make("RequiredMoreStar", locked);
        AddText("RequiredMoreStarText", m._requiredMoreStar, "COLLECT MORE STARS");
        m._enoughStar = Make("EnoughStar", locked);
        AddText("EnoughStarText", m._enoughStar, "YOU HAVE ENOUGH STARS!");
        // The variable is declared before the lambda so the lambda can pass the very button it
        // belongs to. It is assigned before any click can run.
        Button unlock = null;
        unlock = AddButton("UnlockButton", locked, () => m.ClickUnlockButton(unlock));
        m._unLockButton = unlock.gameObject;

        // The more-games panel is a hidden child of the already hidden locked group.
        m._moreGames = Make("MoreGamesPanel", locked, false);
        Button b1 = null, b2 = null, b3 = null;
        b1 = AddButton("MoreGames1", m._moreGames, () => m.OnGrinnsIconPressed(b1));
        // The second and third buttons both call OnRainmakerIconPressed, each passing itself; the
        // third is kept as _rainmakerAndroidButton.
        b2 = AddButton("MoreGames2", m._moreGames, () => m.OnRainmakerIconPressed(b2));
        b3 = AddButton("MoreGames3", m._moreGames, () => m.OnRainmakerIconPressed(b3));
        m._grinnsButton = b1.gameObject;
        m._rainmakerButton = b2.gameObject;
        m._rainmakerAndroidButton = b3.gameObject;

        // The message text starts hidden.
        var msg = Make("MessageText", canvas, false).AddComponent<MessageText>();
        msg.icons = new[] { AddImage("MessageDominoIcon", msg.gameObject), AddImage("MessageGemIcon", msg.gameObject) };
        msg.txtCount = AddText("MessageCount", msg.gameObject, "");
        m._messageText = msg;

        m._noAdsButton = AddButton("NoAdsButton", canvas, m.OnRemoveAdsPressed).gameObject;
        Animator anim = null;
        // The lambda passes the Animator added to the Domino button's own object, captured the
        // same way as the unlock button.
        anim = AddButton("Domino", canvas, () => m.OnDominoPressed(anim)).gameObject.AddComponent<Animator>();

        // AddPopup returns the panel component. Its text and both buttons go under goPopup, with
        // the panel's own methods as listeners.
        var ads = AddPopup<RemoveAdsPanel>("RemoveAdsPanel", "RemoveAdsPopup", canvas);
        AddText("RemoveAdsText", ads.goPopup, "REMOVE ADS?");
        AddButton("BuyRemoveAdsButton", ads.goPopup, ads.OnBuyPressed);
        AddButton("CloseRemoveAdsButton", ads.goPopup, ads.OnClosePressed);
        return m;
    }
}
