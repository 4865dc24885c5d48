/*
 * Slides a panel in and out by one panel width each time the attached Button is clicked. Each
 * click flips IsOpen and swaps the arrow text on the button's child Text. IsRightSided mirrors
 * both the arrows and the direction of the slide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RoomEditor
{
    [RequireComponent(typeof(Button))]
    public class HideButton : MonoBehaviour
    {
        public bool IsOpen
        {
            set
            {
                _isOpen = value;

                if (IsRightSided)
                {
                    _buttonText.text = _isOpen ? ">>" : "<<";
                }
                else
                {
                    _buttonText.text = _isOpen ? "<<" : ">>";
                }

                float width = PanelToOpenClose.rect.width;
                Vector2 pos = PanelToOpenClose.anchoredPosition;
                // Example for a 300-wide left-side panel: closing moves it 300 to the left, and
                // opening moves it 300 to the right again. A right-side panel does the opposite.
                // The moves are relative, so the panel must start in its open position to match
                // the initial true state.
                if (_isOpen && !IsRightSided || !IsOpen && IsRightSided)
                {
                    pos.x += width;
                }
                else
                {
                    pos.x -= width;
                }
                PanelToOpenClose.anchoredPosition = pos;
            }
            get
            {
                return _isOpen;
            }
        }

        [Header("References")]
        [SerializeField]
        private RectTransform PanelToOpenClose;

        [Header("Settings")]
        [SerializeField]
        private bool IsRightSided;

        private Text _buttonText;
        private Button _button;
        /// <summary>
        /// Starts true, so the first click closes the panel.
        /// </summary>
        private bool _isOpen = true;

        private void Start()
        {
            _buttonText = GetComponentInChildren<Text>();
            _button = GetComponent<Button>();
            _button.onClick.AddListener(Toggle);
        }

        /// <summary>
        /// Removes the Toggle listener added in Start.
        /// </summary>
        private void OnDestroy()
        {
            _button.onClick.RemoveAllListeners();
        }

        private void Toggle()
        {
            IsOpen = !IsOpen;
        }
    }
}
