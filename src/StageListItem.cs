using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[System.Serializable]
public class StageListItemEvent : UnityEvent<int, bool> { }

/// <summary>
/// One stage toggle of the stage list: raises SelectedEvent when chosen, DoubleClickedEvent on a double tap.
/// </summary>
public class StageListItem : MonoBehaviour, IPointerClickHandler
{
    public static StageListItemEvent SelectedEvent = new StageListItemEvent();
    public static StageListItemEvent DoubleClickedEvent = new StageListItemEvent();

    /// <summary>
    /// Position in the group, 0..5.
    /// </summary>
    public int _stageIdx;
    public bool interactable = true;

    private Toggle _toggle;

    private Toggle StageToggle
    {
        get
        {
            if (_toggle == null)
            {
                _toggle = GetComponent<Toggle>();
            }
            return _toggle;
        }
    }

    void Start()
    {
        if (StageToggle != null)
        {
            StageToggle.onValueChanged.AddListener(OnToggleChanged);
        }
    }

    /// <summary>
    /// Makes the item usable again, not chosen.
    /// </summary>
    public void Reload()
    {
        interactable = true;
        if (StageToggle != null)
        {
            StageToggle.isOn = false;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.clickCount != 2 || !IsInteractable())
        {
            return;
        }

        DoubleClickedEvent.Invoke(_stageIdx, true);
    }

    void OnToggleChanged(bool isOn)
    {
        if (isOn && IsInteractable())
        {
            SelectedEvent.Invoke(_stageIdx, true);
        }
    }

    /// <summary>
    /// A locked stage (toggle not interactable) counts as not interactable too.
    /// </summary>
    private bool IsInteractable()
    {
        return interactable && (StageToggle == null || StageToggle.interactable);
    }
}
