/*
 * Forwards a toggle turning on as an event carrying this page's index; turning it off raises
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


[System.Serializable]
public class TogglePagingEvent : UnityEvent< int > {}

public class TogglePaging : MonoBehaviour {

	public int pageIndex;

	public TogglePagingEvent pagingEvent = new TogglePagingEvent();
	
	public void OnSelected ( bool bSelected ) {

		if (bSelected) {
			pagingEvent.Invoke( pageIndex );
		}
		
	}
}
