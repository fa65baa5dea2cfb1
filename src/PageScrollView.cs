/*
 * Serializable UnityEvent types that carry a page index or a direction flag.
 */
using UnityEngine.Events;

[System.Serializable]
public class PageScrollEvent : UnityEvent<int> { }

[System.Serializable]
public class PageDirectionEvent : UnityEvent<bool> { }
