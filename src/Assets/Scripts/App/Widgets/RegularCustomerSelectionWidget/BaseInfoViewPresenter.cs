/*
 * Displays a selected customer's portrait and name, and exposes view-bio and close button clicks
 * as observables; the controller pushes data in through the setters and subscribes to the click
 * streams.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularCustomerSelectionWidget
{
    public class BaseInfoViewPresenter : BaseViewPresenter, IBaseInfoViewPresenter
    {
        [SerializeField]
        private Image Portrait;

        [SerializeField]
        private Text Name;

        [SerializeField]
        private Button ViewBioButton;

        [SerializeField]
        private Button CloseButton;

        public IObservable<Unit> OnViewBioButtonClicked
        {
            get { return ViewBioButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> OnCloseButtonClicked
        {
            get { return CloseButton.OnClickAsObservable(); }
        }

        /// <summary>
        /// The name is shown in upper case, so text must not be null.
        /// </summary>
        public void SetName(string text)
        {
            Name.text = text.ToUpper();
        }

        public void SetPortrait(Sprite sprite)
        {
            Portrait.sprite = sprite;
        }
    }
}
