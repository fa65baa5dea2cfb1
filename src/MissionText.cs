/*
 * Shows one mission line in upper case, yellow with a check mark when cleared. A [G] or [D] tag
 * selects icon 0 or 1, and every frame the icon is placed at the text's right edge.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionText : MonoBehaviour {

	public Image checkmark;
	public Image[] icons;
	public Text mission;
	public RectTransform iconRect;
	public RectTransform textRect;

	public void SetInfo(bool bClear, string missionText)
	{
		checkmark.enabled = bClear;
		
		missionText = missionText.ToUpper();

		mission.color = bClear ? Color.yellow : Color.white;

		if(missionText.Contains("[G]"))
		{
			// Drops the last four characters, so "GET 3 GEMS [G]" becomes "GET 3 GEMS".
			mission.text = missionText.Substring(0, missionText.Length - 4);
			icons[0].enabled = true;
			icons[1].enabled = false;
		}
		else if(missionText.Contains("[D]"))
		{
			mission.text = missionText.Substring(0, missionText.Length - 4);
			icons[0].enabled = false;
			icons[1].enabled = true;
		}
		else
		{
			mission.text = missionText;
			icons[0].enabled = false;
			icons[1].enabled = false;
		}
	}

	void Update()
	{
		iconRect.anchoredPosition = new Vector2(textRect.sizeDelta.x, 0);
	}
}
