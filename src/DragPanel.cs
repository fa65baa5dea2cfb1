using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 드래그 이벤트
/// </summary>
[System.Serializable]
public class DragEvent : UnityEvent<Vector2> { }

[System.Serializable]
public class PressEvent : UnityEvent<Vector3> { }

public class DragPanel : MonoBehaviour, IPointerDownHandler,IPointerUpHandler,IDragHandler
{
    #region UnityEvent
    public DragEvent onDragEvent;
    public PressEvent onPressDown = new PressEvent();
    public PressEvent onPressHold = new PressEvent();
    public UnityEvent onPressUp = new UnityEvent();
	#endregion

	#region Field
    // 클릭시 true
    private bool isPointerDown = false;

    // 클릭하면 true;
    private bool pressDownTriggered = false;	

    // 클릭한 위치
    private Vector3 pressPosition;

    /// <summary>
    /// Starts true so onPressUp cannot fire before a first press-down has happened.
    /// </summary>
    private bool pressUpTriggered = true;
    #endregion

    #region Events
    /// <summary>
    /// 프레임마다 호출
    /// </summary>
    private void Update()
    {
        // 첫번째 클릭시에만 호출
        if (isPointerDown && !pressDownTriggered)
        {
            // Press events are raised from Update rather than the pointer handlers, so each fires
            // at most once per frame, a frame after the input.
            pressDownTriggered = true;
            pressUpTriggered = false;

            onPressDown.Invoke(pressPosition);
        }

        // 클릭을 유지하면 호출
        else if (isPointerDown && pressDownTriggered && !pressUpTriggered)
        {
            // Hold reports the live mouse position mapped to x/z with y zeroed, matching the
            // layout of pressPosition.
            onPressHold.Invoke(new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y));
        }

        // 클릭을 떼면 호출
        if (!isPointerDown && !pressUpTriggered)
        {
            pressUpTriggered = true;
            onPressUp.Invoke();
        }
    }
	#endregion

	#region by UI Event (fixed)
	public void OnDrag(PointerEventData eventData)
    {
        if (onDragEvent != null)
        {
            onDragEvent.Invoke(eventData.delta);
        }
    }

    /// <summary>
    /// 클릭 이벤트
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerDown(PointerEventData eventData)
    {
        // 클릭시 클릭한 위치를 메모한다
        pressPosition = new Vector3(eventData.position.x, 0, eventData.position.y);

        // 클릭변수 true;
        isPointerDown = true;
        // Reset so a new press raises onPressDown again even if the previous one was not yet
        // handled.
        pressDownTriggered = false;
    }

    /// <summary>
    /// 클릭을 때면 호출
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
    }
    #endregion
}
