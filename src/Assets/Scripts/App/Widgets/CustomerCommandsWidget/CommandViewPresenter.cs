/*
 * Shows one queued customer command in a slot: a label, an optional icon sprite and a cancel
 * button whose clicks are exposed as an observable for a controller to subscribe to.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularCustomerSelectionWidget
{
    public class CommandViewPresenter : BaseViewPresenter, ICommandViewPresenter
    {
        [SerializeField]
        private Text Name;

        [SerializeField]
        private Image EmptyIcon;

        [SerializeField]
        private Image Image;

        [SerializeField]
        private Button CancelCommandButton;

        public IObservable<Unit> OnCancelCommandButtonClicked
        {
            get { return CancelCommandButton.OnClickAsObservable(); }
        }

        public void SetData(string text, Sprite image = null)
        {
            Name.text = text;

            // The cancel button is optional on this slot; when it exists it shows only when an
            // icon is given, and the empty icon takes its place otherwise.
            if (CancelCommandButton != null)
            {
                CancelCommandButton.gameObject.SetActive(image != null);
            }

            EmptyIcon.gameObject.SetActive(image == null);

            Image.sprite = image;
        }
    }
}
