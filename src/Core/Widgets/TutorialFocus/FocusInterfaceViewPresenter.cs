/*
 * Draws the tutorial focus overlay: a text box, a pointing arrow, a looping drag arrow and a next
 * button revealed after a delay. Callers position and toggle each part. Two tween handles track
 * the running delay and the drag loop, so a new call can kill the old tween first. Both tweens use
 * independent update, so they run regardless of Unity's time scale.
 */
using System;
using DG.Tweening;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    public class FocusInterfaceViewPresenter : BaseViewPresenter
    {
        [SerializeField]
        GameObject Base;

        [SerializeField]
        RectTransform TextBox;

        [SerializeField]
        Text Text;

        [SerializeField]
        RectTransform Arrow;

        [SerializeField]
        RectTransform DragArrow;

        [SerializeField]
        Button NextButton;

        Tween _nextButtonDelay;
        Tween _dragArrowTween;

        public IObservable<Unit> OnNextButtonClicked()
        {
            return NextButton.OnClickAsObservable();
        }

        public void SetText(string text)
        {
            Text.text = text;
        }

        public void ShowNextButton(bool show)
        {
            // A pending reveal from an earlier call is killed, so only the latest call decides
            // whether the button appears; the button is hidden at once either way.
            if (_nextButtonDelay != null)
                _nextButtonDelay.Kill();
            NextButton.gameObject.SetActive(false);
            if (!show)
                return;

            // The delay is read from FocuserSettings on each call.
            float delay = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<FocuserSettings>().NextButtonAppearanceDelay;
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(delay).SetUpdate(true);
            sequence.AppendCallback(() => NextButton.gameObject.SetActive(true));
            _nextButtonDelay = sequence.Play();
        }

        public void SetArrowPositionAndDirection(Vector2 uiPos, Vector3 euler)
        {
            Arrow.anchoredPosition = uiPos;
            Arrow.localEulerAngles = euler;
        }

        public void SetTextPosition(Vector3 uiPos)
        {
            TextBox.anchoredPosition = uiPos;
        }

        public void ShowArrow(bool show)
        {
            Arrow.gameObject.SetActive(show);
        }

        public void ShowText(bool show)
        {
            TextBox.gameObject.SetActive(show);
        }

        public void ShowWidget(bool show)
        {
            Base.SetActive(show);
        }

        // the arrow slides from the focus to where the target has to be dragged, again and again
        public void ShowDragArrow(Vector2 fromUi, Vector2 toUi)
        {
            // Kills any running loop first, so two tweens never drive the arrow at once.
            HideDragArrow();
            DragArrow.gameObject.SetActive(true);
            DragArrow.anchoredPosition = fromUi;
            // SetLoops(-1) repeats forever, restarting from fromUi each time, until HideDragArrow
            // kills it.
            _dragArrowTween = DragArrow.DOAnchorPos(toUi, 1f).SetLoops(-1).SetUpdate(true);
        }

        public void HideDragArrow()
        {
            if (_dragArrowTween != null)
                _dragArrowTween.Kill();
            DragArrow.gameObject.SetActive(false);
        }
    }
}
