// Stand-in for the Unity engine's UnityEvent, event system interfaces and UI components (not Unity's code).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        readonly List<Delegate> _calls = new List<Delegate>();
        protected void Add(Delegate call) { _calls.Add(call); }
        protected void Remove(Delegate call) { _calls.Remove(call); }
        // A copy, so listeners may add or remove listeners while being called.
        protected Delegate[] Calls() { return _calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void Invoke() { foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in Calls()) a(arg0, arg1); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public int clickCount { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        Sprite _override;
        public Sprite sprite { get; set; }
        // Reads the sprite when no override is set.
        public Sprite overrideSprite { get { return _override != null ? _override : sprite; } set { _override = value; } }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
        /// <summary>
        /// Empty here; in Unity it makes the Text rebuild after its font texture changes.
        /// </summary>
        public void FontTextureChanged() { }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent _onClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return _onClick; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The event data is ignored; Unity's Button also requires a left-button click.
            if (IsActive() && interactable) _onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool _isOn;
        ToggleGroup _group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group._toggles.Remove(this);
                _group = value;
                if (value == null) return;
                value._toggles.Add(this);
                if (_isOn) value.TurnOthersOff(this);
            }
        }

        // Raises onValueChanged only on a change; turning on turns the group's others off first.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                if (value && _group != null) _group.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A click only turns the toggle on, so clicking an on toggle changes nothing; Unity's
            // Toggle flips isOn on each click.
            if (IsActive() && interactable) isOn = true;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> _toggles = new List<Toggle>();

        internal void TurnOthersOff(Toggle on)
        {
            foreach (var t in _toggles.ToArray()) if (t != on && t) t.isOn = false;
        }
        public void SetAllTogglesOff() { TurnOthersOff(null); }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// A stored number only: setting it moves no content, unlike Unity's ScrollRect.
        /// </summary>
        public float horizontalNormalizedPosition { get; set; }
    }
}
