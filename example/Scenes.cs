// The host's part: scene builders standing in for Unity's scene files, which are not written.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>Builds each scene's objects, components, wired fields and listeners, as Unity's scene files would.</summary>
public static partial class Scenes
{
    /// <summary>
    /// Binds each scene name to its builder; EngineHost.LoadScene, given one of these names
    /// (Program passes "StageList" unless an argument is given), runs the matching builder in place
    /// of a scene file.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("StageList", () => BuildStageList());
        EngineHost.RegisterScene("Shop", () => BuildShop());
        EngineHost.RegisterScene("StagePlay", () => BuildStagePlay());
    }

    /// <summary>The SoundManager prefab: BGM source, then the manager, then one child source per sound. Kept across scenes.</summary>
    public static SoundManager BuildSoundManager()
    {
        // Returns the manager already in the world, so the call at startup and the one at the top
        // of BuildStagePlay yield a single kept SoundManager rather than two.
        var existing = Object.FindObjectOfType<SoundManager>();
        if (existing != null) return existing;
        var go = Make("SoundManager");
        // The root's own AudioSource is attached before SoundManager, so it is already on the
        // object when the manager component is added.
        go.AddComponent<AudioSource>();
        var sm = go.AddComponent<SoundManager>();
        sm.soundButtonPressed = new[] { Sound("SoundButtonPressed1", go), Sound("SoundButtonPressed2", go) };
        sm.soundTogglePressed = new[] { Sound("SoundTogglePressed1", go), Sound("SoundTogglePressed2", go) };
        sm.soundBackPressed = Sound("SoundBackPressed", go);
        sm.soundCountDown = Sound("SoundCountDown", go);
        sm.soundCongratulation = Sound("SoundCongratulation", go);
        sm.soundEmblemPickup = Sound("SoundEmblemPickup", go);
        sm.soundGachaOpen = Sound("SoundGachaOpen", go);
        sm.soundUnlockDomino = Sound("SoundUnlockDomino", go);
        sm.soundNumberCalc = Sound("SoundNumberCalc", go);
        // Keeps the root alive through later scene loads, which is why the existence check above
        // finds it again.
        Object.DontDestroyOnLoad(go);
        return sm;
    }

    #region Helpers
    /// <summary>
    /// Every builder goes through here: the object is parented first and then deactivated when
    /// asked, so hidden objects such as popup backgrounds or the play-ball camera stay off until
    /// code activates them.
    /// </summary>
    public static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        if (!active) go.SetActive(false);
        return go;
    }

    public static AudioSource Sound(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<AudioSource>();
    }

    public static Image AddImage(string name, GameObject parent, bool active = true)
    {
        return Make(name, parent, active).AddComponent<Image>();
    }

    public static Text AddText(string name, GameObject parent, string text)
    {
        var t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button AddButton(string name, GameObject parent, UnityAction action)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        // A null action leaves the button with no listener.
        if (action != null) b.onClick.AddListener(action);
        return b;
    }

    public static Toggle AddToggle(string name, GameObject parent, ToggleGroup group)
    {
        var go = Make(name, parent);
        go.AddComponent<Image>();
        var t = go.AddComponent<Toggle>();
        t.group = group;
        return t;
    }

    /// <summary>A tab that raises its page index when turned on (Toggle -> TogglePaging -> handler).</summary>
    public static Toggle AddPageTab(string name, GameObject parent, ToggleGroup group, int pageIndex, UnityAction<int> handler, bool on = false)
    {
        var t = AddToggle(name, parent, group);
        // isOn is set before OnSelected and the handler are attached, so starting a tab on does
        // not raise its page event during building.
        if (on) t.isOn = true;
        var paging = t.gameObject.AddComponent<TogglePaging>();
        paging.pageIndex = pageIndex;
        t.onValueChanged.AddListener(paging.OnSelected);
        paging.pagingEvent.AddListener(handler);
        return t;
    }

    /// <summary>A popup: its component, a hidden background and the window (goPopup) that holds its texts and buttons.</summary>
    public static T AddPopup<T>(string name, string window, GameObject parent) where T : BasePopup<T>
    {
        var p = Make(name, parent).AddComponent<T>();
        // The background starts hidden and the window visible; both are children of the popup's
        // object, so the window's texts and buttons sit beneath it.
        p.goPopupBG = AddImage(name + "BG", p.gameObject, false).gameObject;
        p.goPopup = Make(window, p.gameObject);
        return p;
    }

    public static Animator AddAnimator(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Animator>();
    }
    #endregion
}
