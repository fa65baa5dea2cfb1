/*
 * Runs the shop screen. Start initialises the game controller if needed, shows the diamond and
 * domino counts, caches the shop sprites by name and fills page 0. Each page fills six skin slots
 * from the controller's skin-name table and the cached sprites, and a swipe moves the page toggles
 * one step. Diamonds buy ten dominos for 100, or open the gacha panel at 50; when that panel
 * closes, its callback restores normal speed and jumps to the page of the active skin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;


public class ShopSceneManager : MonoBehaviour
{
	public const int SHOP_SKIN_COUNT_PER_GROUP = 6;		// 하나의 페이지에서의 스킨 개수

    public Toggle[] pageGroups;
    public ToggleGroup itemGroup;
    public DominoSkin[] skinItems;

    public ScrollRect scrollPageGroup;

    public Camera mainCamera;
    
    public Text _txtDiamondCount;
    public Text _txtDominoCount;

    public GameObject _restoreButton;

    /// <summary>
    /// Keyed by sprite asset name. OnPageSelected looks up "domino_&lt;id&gt;" here, so the cache
    /// must be filled before the first page is drawn.
    /// </summary>
    private Dictionary<string, Sprite> _shopSprites = new Dictionary<string, Sprite>();

    void Start()
    {
        // 게임 컨트롤러 초기화
        if (!Singleton<GameController>.Instance.IsInitialized)
        {
            Singleton<GameController>.Instance.Init();
        }

        _txtDiamondCount.text = "x" + Singleton<GameController>.Instance.UserDiamondCount;
        _txtDominoCount.text = Singleton<GameController>.Instance.UserDominoCount.ToString();
        
        // 스프라이트 로드
        var shopSprites = Resources.LoadAll<Sprite>(@"Image/6_Shop/Shop");
        foreach (var sprite in shopSprites)
        {
            // Dictionary.Add throws on a duplicate key, so two sprites with the same name in that
            // folder would stop Start here.
            _shopSprites.Add(sprite.name, sprite);
        }

        OnPageSelected(0);

        _restoreButton.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes an open gacha panel first and goes to the title scene only when no
            // panel is open.
            if (GachaPanel.IsOpen)
            {
                GachaPanel.Close();
            }
            else
            {
                LoadTitleScene();
            }
        }
    }

    public void LoadTitleScene()
    {
        // 효과음
        SoundManager.PlayButtonPressed(0);

        Singleton<GameController>.Instance.LoadTitleScene();
    }

    public void OnSwipeGroup(bool bLeftSwipe)
    {
        // Stays -1 if no toggle is on; a left swipe then does nothing and a right swipe turns on
        // the first page.
        var selectedGroupIdx = -1;
        for (int i = 0; i < pageGroups.Length; i++)
        {
            if (pageGroups[i].isOn)
            {
                selectedGroupIdx = i;
                break;
            }
        }

        if (bLeftSwipe)        // (Left swipe)Right movement
        {
            if (selectedGroupIdx > 0)
            {
                pageGroups[selectedGroupIdx - 1].isOn = true;
            }
        }
        else            // (Right swipe)Left movement.
        {
            if (selectedGroupIdx < pageGroups.Length - 1)
            {
                pageGroups[selectedGroupIdx + 1].isOn = true;
            }
        }
    }

    public void OnPageSelected(int index)
    {
        itemGroup.SetAllTogglesOff();

        // Each page covers a block of six skin ids. Page 2 covers ids 12 through 17, written into
        // slots 0 to 5 of skinItems.
        var beginSkinIdx = SHOP_SKIN_COUNT_PER_GROUP * index;
        var endSkinIdx = beginSkinIdx + SHOP_SKIN_COUNT_PER_GROUP;
        var unlockedDominoSkinCount = Singleton<GameController>.Instance.UserDominoSkinList.Count;

        var innerSkinItemIdx = 0;
        for (int i = beginSkinIdx; i < endSkinIdx; i++)
        {
            var skinItem = skinItems[innerSkinItemIdx++];
            
            // Ids missing from the name table fall back to 999, so both the table and the sprite
            // cache need a 999 entry or the lookups below throw.
            var skinId = Singleton<GameController>.Instance.DominoSkinNameDictionary.ContainsKey(i) ? i : 999;
            skinItem.icon.overrideSprite = _shopSprites["domino_" + skinId.ToString()];
            skinItem.txtName.text = Singleton<GameController>.Instance.DominoSkinNameDictionary[skinId];
            skinItem.SkinId = skinId;
            skinItem.Reload();
        }

        if (index >= 4)
        {
            scrollPageGroup.horizontalNormalizedPosition = 1;
        }
        else
        {
            scrollPageGroup.horizontalNormalizedPosition = 0;
        }
    }

    public void BuyDomino()
    {
        const int requiredDiamondCount = 100;
        // With fewer than 100 diamonds nothing changes; otherwise 100 are spent for 10 dominos and
        // the data is saved at once.
        if (Singleton<GameController>.Instance.UserDiamondCount >= requiredDiamondCount)
        {
            Singleton<GameController>.Instance.UserDiamondCount -= requiredDiamondCount;
            Singleton<GameController>.Instance.UserDominoCount += 10;

            // # 소셜 - 도미노 획득 업데이트(도전과제)
            Singleton<SocialManager>.Instance.AchieveGetDomino(10);

            _txtDiamondCount.text = "x" + Singleton<GameController>.Instance.UserDiamondCount;
            _txtDominoCount.text = Singleton<GameController>.Instance.UserDominoCount.ToString();

            // Save - 도미노 개수 즉시 저장
            Singleton<GameController>.Instance.SetUserData();
        }
    }

    public void UnlockSkin()
    {
        const int requiredDiamondCount = 50;
        // This check only gates opening the panel. This method takes no diamonds, and the label is
        // read again from the controller when the panel closes.
        if (Singleton<GameController>.Instance.UserDiamondCount >= requiredDiamondCount)
        {
            var colorCorrectionCurves = mainCamera.GetComponent<ColorCorrectionCurves>();
            if (colorCorrectionCurves != null)
                colorCorrectionCurves.enabled = true;

            // 연출 빠르게 속도 조절
            Time.timeScale = 2;

            // The callback undoes the faster time scale and the colour effect, then selects the
            // page of the active skin. For example, skin 14 gives page 2.
            GachaPanel.Open(() => {
                // Cleanup
                if (colorCorrectionCurves != null)
                    colorCorrectionCurves.enabled = false;
                Time.timeScale = 1;

                _txtDiamondCount.text = "x" + Singleton<GameController>.Instance.UserDiamondCount;
                var newPageIdx = GetSkinPageIndex(Singleton<GameController>.Instance.UserActiveDominoSkinId);
                pageGroups[newPageIdx].isOn = true;
                OnPageSelected(newPageIdx);
            });
        }
    }

    public void OnRestorePressed()
    {
        SoundManager.PlayButtonPressed(0);

        Singleton<IAPManager>.Instance.RestorePurchases();
    }

    public static int GetSkinPageIndex(int skinIndex)
    {
        // Integer division by six: skins 0 to 5 are page 0, and skin 14 is page 2.
        return skinIndex / SHOP_SKIN_COUNT_PER_GROUP;
    }
}
