// The host's part: scene builders standing in for Unity's scene files, which are not written.
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    /// <summary>
    /// Sizes the page tab array and its loop. Each tab gets its 0-based index as the value passed
    /// to OnPageSelected, and only tab 0 starts switched on.
    /// </summary>
    public const int ShopPageCount = 3;

    /// <summary>The shop: page tabs, six skin cards, buy and unlock buttons, and the gacha panel (closed).</summary>
    public static ShopSceneManager BuildShop()
    {
        BuildSoundManager();
        var m = Make("ShopSceneManager").AddComponent<ShopSceneManager>();
        m.mainCamera = Make("MainCamera").AddComponent<Camera>();
        // The camera's colour correction component is added switched off.
        m.mainCamera.gameObject.AddComponent<ColorCorrectionCurves>().enabled = false;
        var canvas = Make("ShopCanvas");
        // Both counters start with empty text.
        m._txtDiamondCount = AddText("DiamondCount", canvas, "");
        m._txtDominoCount = AddText("DominoCount", canvas, "");

        var pages = Make("Pages", canvas);
        m.scrollPageGroup = pages.AddComponent<ScrollRect>();
        var pageGroup = pages.AddComponent<ToggleGroup>();
        m.pageGroups = new Toggle[ShopPageCount];
        for (int i = 0; i < ShopPageCount; i++)
            m.pageGroups[i] = AddPageTab("Page" + (i + 1), pages, pageGroup, i, m.OnPageSelected, i == 0);

        var items = Make("SkinItems", canvas);
        m.itemGroup = items.AddComponent<ToggleGroup>();
        // Builds one card per slot from SHOP_SKIN_COUNT_PER_GROUP, all in itemGroup, so switching
        // one card on switches the others off. Each DominoSkin gets its 0-based index and the
        // toggle, animator, icon, name text and check mark it drives.
        m.skinItems = new DominoSkin[ShopSceneManager.SHOP_SKIN_COUNT_PER_GROUP];
        for (int i = 0; i < ShopSceneManager.SHOP_SKIN_COUNT_PER_GROUP; i++)
        {
            var toggle = AddToggle("Skin" + (i + 1), items, m.itemGroup);
            var skin = toggle.gameObject.AddComponent<DominoSkin>();
            skin.index = i;
            skin._toggle = toggle;
            skin._animator = toggle.gameObject.AddComponent<Animator>();
            skin.icon = AddImage("SkinIcon" + (i + 1), toggle.gameObject);
            skin.txtName = AddText("SkinName" + (i + 1), toggle.gameObject, "");
            // The check mark starts hidden, and the DominoSkin keeps only its RectTransform.
            skin.rtChecked = AddImage("SkinCheck" + (i + 1), toggle.gameObject, false).GetComponent<RectTransform>();
            // Every value change of the card's toggle, on or off, goes to that card's OnSelected.
            toggle.onValueChanged.AddListener(skin.OnSelected);
            m.skinItems[i] = skin;
        }

        // Only the restore button is kept on the manager; the buy and unlock buttons are reached
        // only through their listeners.
        m._restoreButton = AddButton("RestoreButton", canvas, m.OnRestorePressed).gameObject;
        AddButton("BuyDominoButton", canvas, m.BuyDomino);
        AddButton("UnlockSkinButton", canvas, m.UnlockSkin);
        // The returned GachaPanel is dropped here, so this call sets no field on the shop manager.
        BuildGachaPanel(canvas);
        return m;
    }

    /// <summary>The gacha panel: its content (goPanel) starts hidden until GachaPanel.Open.</summary>
    public static GachaPanel BuildGachaPanel(GameObject parent)
    {
        var g = Make("GachaPanel", parent).AddComponent<GachaPanel>();
        // GachaContent is made inactive, so everything below it stays hidden while the GachaPanel
        // component itself sits on an active object.
        var panel = Make("GachaContent", g.gameObject, false);
        panel.AddComponent<RectTransform>();
        g.goPanel = panel;
        g.txtgemCnt = AddText("GachaGemCount", panel, "");
        g.goGachaIdle = AddButton("GachaBox", panel, g.OnBoxPressed).gameObject;
        // The opened-box view starts hidden while the idle box button is visible.
        g.goGachaOpen = Make("GachaOpen", panel, false);
        g.goGachaOpen.AddComponent<TweenBase>();
        g.goGachaOpenText = AddText("GachaOpenText", panel, "TAP THE BOX!").gameObject;
        g.goBackButton = AddButton("BackButton", panel, g.OnBackPressed).gameObject;
        // The share button is built with a null listener.
        g.goShareButton = AddButton("ShareButton", panel, null).gameObject;

        // The result view starts hidden. The card with its text, domino mesh, face, get-more and
        // use buttons lives under it.
        var result = Make("GachaResult", panel, false);
        g.goResult = result;
        var card = Make("GachaResultCard", result);
        card.AddComponent<TweenBase>();
        g.txtResult = AddText("GachaResultText", card, "");
        g.goResultDomino = Make("GachaResultDomino", card);
        Make("GachaResultDominoMesh", g.goResultDomino).AddComponent<Renderer>();
        g.goResultFace = Make("GachaResultFace", card);
        g.goGetMore = AddButton("GetMoreButton", card, g.OnGetMorePressed).gameObject;
        var use = AddButton("UseThisDominoButton", card, g.OnUseThisDominoPressed).gameObject;
        // The check mark is a hidden child of the use button, and the panel stores its GameObject.
        g.goUseThisDominoCheckMark = AddImage("UseThisDominoCheckMark", use, false).gameObject;
        return g;
    }
}
