// Stand-in of the Unity engine (UnityEngine.UI): Selectable and its controls, with Unity's rules for interactable
// (its own flag and the CanvasGroups above it), selection through the EventSystem, Button.onClick, Toggle, and the
// InputField, Dropdown and ScrollRect values with their events. Transitions are not animated.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField, FormerlySerializedAs("interactable")] bool m_Interactable = true;
        [SerializeField, FormerlySerializedAs("targetGraphic")] Graphic m_TargetGraphic;

        protected Selectable() { }

        /// <summary>Turning it off deselects it, as in Unity.</summary>
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }

        /// <summary>Its own flag and every CanvasGroup above it up to one that ignores its parents.</summary>
        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.AllowsInteraction(transform);

        protected bool isPointerInside { get; set; }
        protected bool isPointerDown { get; set; }
        protected bool hasSelection { get; set; }

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            isPointerDown = false;
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) hasSelection = true;
        }

        protected override void OnDisable()
        {
            isPointerDown = false;
            isPointerInside = false;
            hasSelection = false;
            base.OnDisable();
        }

        /// <summary>A left press selects an interactable Selectable, as in Unity.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // Selects without checking the navigation mode; Unity selects on press only when
            // navigation is not None.
            if (IsInteractable() && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => isPointerInside = true;
        public virtual void OnPointerExit(PointerEventData eventData) => isPointerInside = false;
        public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;
        public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField, FormerlySerializedAs("onClick")] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        protected Button() { }

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>Only an active, interactable button is clicked, and only with the left button.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField, FormerlySerializedAs("isOn")] bool m_IsOn;
        [SerializeField, FormerlySerializedAs("onValueChanged")] ToggleEvent m_OnValueChanged = new ToggleEvent();

        protected Toggle() { }

        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// <summary>A change is reported through onValueChanged.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                // There is no ToggleGroup here; in Unity a toggle in a group tells the group,
                // which can turn other toggles off or keep this one on.
                m_OnValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>A left click flips an active, interactable toggle.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField, FormerlySerializedAs("content")] RectTransform m_Content;
        [SerializeField, FormerlySerializedAs("onValueChanged")] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 m_Normalized = new Vector2(0f, 1f);

        protected ScrollRect() { }

        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        /// <summary>Nothing scrolls by itself here; a position set by code is clamped to 0..1 and reported.</summary>
        public Vector2 normalizedPosition
        {
            get => m_Normalized;
            set
            {
                var v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == m_Normalized) return;
                // The content is never moved here; Unity's setter moves the content to match the
                // new position.
                m_Normalized = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField, FormerlySerializedAs("text")] string m_Text = "";
        [SerializeField, FormerlySerializedAs("onValueChanged")] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        protected InputField() { }

        /// <summary>A change is reported through onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                // Stored as given: no character limit or content-type validation is applied,
                // unlike Unity's InputField.
                m_Text = value;
                m_OnValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField, FormerlySerializedAs("text")] string m_Text;
            [SerializeField, FormerlySerializedAs("image")] Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text { get => m_Text; set => m_Text = value; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField, FormerlySerializedAs("value")] int m_Value;
        [SerializeField, FormerlySerializedAs("options")] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField, FormerlySerializedAs("onValueChanged")] DropdownEvent m_OnValueChanged = new DropdownEvent();

        protected Dropdown() { }

        public List<OptionData> options { get => m_Options; set => m_Options = value; }

        /// <summary>Clamped to the options, as in Unity; a change is reported through onValueChanged.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                // Unity also refreshes the shown caption text and image on a change; nothing here
                // has a caption to refresh.
                m_OnValueChanged.Invoke(m_Value);
            }
        }
    }
}
