// Stand-in for UnityEngine.UI's Selectable, Button, Toggle, Slider and InputField (Unity is not available here):
// state holders with their events; the host presses, toggles and types through the plain methods marked "Host side".
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        // Interactable itself and allowed by every CanvasGroup above it.
        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.Interactable(gameObject);

        // Whether a tap from the host reaches this control now: active, enabled, interactable, not under a group that lets rays through.
        protected bool CanBeTapped() => IsActive() && IsInteractable() && CanvasGroup.BlocksRaycasts(gameObject);
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>Host side: a tap on the button. Invokes onClick if the button is active, enabled and interactable
        /// (and no CanvasGroup above it lets rays through); returns whether it did.</summary>
        public bool Press()
        {
            if (!CanBeTapped()) return false;
            onClick.Invoke();
            return true;
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn = true;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // Setting a new value fires onValueChanged.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>Host side: a tap on the toggle. Flips isOn if it can be tapped (as Button.Press); returns whether it did.</summary>
        public bool Press()
        {
            if (!CanBeTapped()) return false;
            isOn = !isOn;
            return true;
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Press();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }

        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }

        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }

        // Clamped to [minValue, maxValue] (rounded if wholeNumbers); a change fires onValueChanged.
        public float value { get => m_Value; set => Set(value); }

        private void Set(float v)
        {
            v = Mathf.Clamp(v, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = (float)Math.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }

        // Setting a new text fires onValueChanged.
        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>Host side: the player types the text and finishes editing: sets text (onValueChanged) then fires onEndEdit,
        /// if the field can be tapped (as Button.Press); returns whether it did.</summary>
        public bool Type(string value)
        {
            if (!CanBeTapped()) return false;
            text = value;
            onEndEdit.Invoke(text);
            return true;
        }
    }
}
