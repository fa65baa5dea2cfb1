using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short "+count" message with an icon that hides itself again.
/// </summary>
public class MessageText : MonoBehaviour
{
    const float SHOW_SECONDS = 1.5f;

    public Image[] icons;
    public Text txtCount;

    /// <summary>
    /// Shows "+count" with icons[icon] at height y.
    /// </summary>
    public void SetInfo(int icon, int count, int y)
    {
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i].enabled = i == icon;
        }
        txtCount.text = "+" + count;

        RectTransform rt = GetComponent<RectTransform>();
        if (rt != null)
        {
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y);
        }

        gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", SHOW_SECONDS);
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
