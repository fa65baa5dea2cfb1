using UnityEngine;

public class ExitPopup : BasePopup<ExitPopup> {

    /// <summary>
    /// 종료 팝업 열기
    /// </summary>
    /// <param name="confirm"></param>
    public static void Open(OnPopupConfirm confirm)
    {
        if (_popup != null)
        {
            // Only the confirm callback is stored; OnConfirmPressed passes true, OnClosePressed
            // passes false.
            _popup.OpenPopup(null, confirm);
        }
    }

    /// <summary>
    /// 닫기 버튼 실행
    /// </summary>
    public static void Close()
    {
        // Hides the inherited static Close and calls ClosePopup directly on the typed instance.
        if (_popup != null)
        {
            _popup.ClosePopup();
        }
    }

    #region UI Event
    /// <summary>
    /// 종료 팝업 창, 확인 버튼.
    /// </summary>
    public void OnConfirmPressed()
    {
        if (_confirmCallback != null)
        {
            _confirmCallback(true);
        }

        ClosePopup();
    }

    /// <summary>
    /// 종료 팝업 창, 닫기 버튼.
    /// </summary>
    public override void OnClosePressed()
    {
        if (_confirmCallback != null)
        {
            _confirmCallback(false);
        }

        ClosePopup();
    }
    #endregion
}
