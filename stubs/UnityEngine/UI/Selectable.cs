// Stand-in for UnityEngine.UI's controls: their events fire when a test or the host acts as the player (a click, a value set).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public virtual bool interactable { get; set; } = true;

        public virtual bool IsInteractable()
        {
            foreach (var group in GetComponentsInParent<CanvasGroup>()) if (!group.interactable) return false;
            return interactable;
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool _isOn;
        ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group.UnregisterToggle(this);
                _group = value;
                if (_group != null && isActiveAndEnabled) { _group.RegisterToggle(this); if (_isOn) _group.NotifyToggleOn(this); }
            }
        }

        public bool isOn { get { return _isOn; } set { Set(value, true); } }

        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        void Set(bool value, bool notify)
        {
            if (_isOn == value) return;
            if (!value && _group != null && !_group.allowSwitchOff && _group.Toggles.All(t => t == this || !t._isOn) && isActiveAndEnabled) return;
            _isOn = value;
            if (value && _group != null && isActiveAndEnabled) _group.NotifyToggleOn(this, notify);
            if (notify) onValueChanged.Invoke(value);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (_group != null) { _group.RegisterToggle(this); if (_isOn) _group.NotifyToggleOn(this); }
        }

        protected override void OnDisable()
        {
            if (_group != null) _group.UnregisterToggle(this);
            base.OnDisable();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> Toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle) { if (!Toggles.Contains(toggle)) Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { Toggles.Remove(toggle); }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // A toggle that is not registered with the group is accepted without a check, unlike
            // Unity, which throws an ArgumentException for it.
            foreach (var other in Toggles.ToArray())
                if (other != toggle) { if (sendCallback) other.isOn = false; else other.SetIsOnWithoutNotify(false); }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Changing minValue or maxValue leaves the current value as it is; Unity clamps the value
        /// again whenever either bound changes.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// This is a plain number, not clamped to 0 to 1 and with no event, unlike Unity's
        /// Scrollbar, which clamps it and raises onValueChanged.
        /// </summary>
        public float value { get; set; }
    }

    public class InputField : Selectable { }
}
