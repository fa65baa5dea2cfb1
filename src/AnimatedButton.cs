using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 애니메이션 버튼을 담당하는 컨트롤러
/// </summary>
public class AnimatedButton : UIBehaviour, IPointerDownHandler, IPointerUpHandler
{
    #region Fields
    /// <summary>
    /// Signature of "OnClickCallback"
    /// </summary>
	public delegate void ButtonClickedEvent2();
	

    /// <summary>
    ///  사운드 타입 
    /// </summary>
    public int soundButtonType;

    /// <summary>
    /// 버튼 애니메이션 컨트롤러
    /// </summary>
	private Animator _animator;

	/// <summary>
	/// Cached alongside the Animator in Start; nothing in this file reads it afterwards.
	/// </summary>
	private RectTransform _rectTransform;

    /// <summary>
    /// 버튼의 활성 여부
    /// </summary>
	public bool interactable = true;

    private bool _isPointerDown;

    /// <summary>
    /// 클릭시 실행되는 인스턴스 함수 지정 델리게이트
    /// </summary>
	public ButtonClickedEvent2 onClick2;

    /// <summary>
    /// Signature of "OnClickCallback"
    /// </summary>
    [System.Serializable]
	public class ButtonClickedEvent : UnityEvent
	{

	}

    /// <summary>
    /// Inspector-bound handlers; invoked together with onClick2 only after the one-second release
    /// delay, not on press.
    /// </summary>
    [SerializeField]
	private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
	#endregion

    #region Events
    /// <summary>
    /// Awake 함수 대체 메서드
    /// </summary>
	protected override void Start()
	{
		base.Start();

        // 애니메이터 컴포넌트 할당
		_animator = GetComponent<Animator>();
		_rectTransform = GetComponent<RectTransform>();
	}
	#endregion

    /// <summary>
    /// GameObject가 비활성화 될 때 호출
    /// </summary>
	protected override void OnDisable()
	{
		// Restores the scale an interrupted press animation may have left, so the button reappears
		// at normal size.
		transform.localScale = Vector3.one;
	}

    /// <summary>
    /// 이벤트의 getter, setter
    /// </summary>
    public ButtonClickedEvent onClick
    {
        get { return m_OnClick; }
        set { m_OnClick = value; }
    }
	
    /// <summary>
    /// Fires immediately on pointer down, unlike onClick, which waits for the release animation to
    /// finish.
    /// </summary>
    public UnityEvent OnClickStart = new UnityEvent();
    /// <summary>
    /// 클릭시 실행
    /// </summary>
    /// <param name="eventData"></param>
	public virtual void OnPointerDown(PointerEventData eventData)
	{
        // if button is not interactable, call cancel method
		if (interactable == false)
		{
			// Pressing a locked button (including one mid-release) re-enables it via Cancel, which
			// also cancels a queued click.
			Cancel();
			return;
		}

        // set press flag
		_isPointerDown = true;

        // onClick event
        OnClickStart.Invoke();

		Press();
	}

    /// <summary>
    /// 클릭후 실행
    /// </summary>
    /// <param name="eventData"></param>
	public virtual void OnPointerUp(PointerEventData eventData)
	{
        // if button is not interactable, call cancel method
		if (interactable == false)
		{
			Cancel();
			return;
		}

        // A pointer up without a matching down on this button (press started elsewhere) is treated
        // as a cancel.
        if (_isPointerDown == false)
        {
            Cancel();
            return;
        }

        // reset press flag
        _isPointerDown = false;
		
		Release();
	}

    #region Animator
	private void Press()
	{
        // if object is deactivated, return
		if (IsActive() == false)
			return;

        // trigger pressed
		_animator.SetTrigger ("Pressed");
	}

	private void Cancel()
	{
        // set clickable
		SetClickable();

        // 오브젝트가 비 활성되면 return
		if (IsActive() == false)
			return;

        // trigger canceled
		_animator.SetTrigger ("Canceled");
	}

	/// <summary>
	/// Locks the button until InvokeOnClickAction runs, so repeated taps during the one-second
	/// animation queue no extra clicks.
	/// </summary>
	private void Release()
	{
        // 오브젝트 활성여부
		if(IsActive() == false)
			return;

        // 클릭못함
		interactable = false;

        // Release 변경
		_animator.SetTrigger("Released");	

        // 1초후 실행
		Invoke("InvokeOnClickAction", 1f);
	}


    /// <summary>
    /// Cancels any other pending invoke of itself so a click fires at most once per queued call.
    /// </summary>
    private void InvokeOnClickAction()
    {
        // remove action
        CancelInvoke ("InvokeOnClickAction");

        // 이벤트 발생시
        if (m_OnClick != null)
            m_OnClick.Invoke();

        // 델리게이트 함수 존재시
        if (onClick2 != null)
            onClick2();

        // set clickable
        SetClickable();
    }

    private void SetClickable()
    {
        // set press flag
        _isPointerDown = false;

        // reset interactable
        interactable = true;
    }
    #endregion
}
