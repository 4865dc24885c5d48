/*
 * Displays one regular customer slot with a portrait, a name and an injured marker, and exposes
 * the slot's clicks as an observable. Each setter changes a single element.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularCustomerSelectionButton
{
    public class RegularSlotViewPresenter : BaseViewPresenter, IRegularSlotViewPresenter
    {
        [SerializeField] private Button Button;
        [SerializeField] private Image Portrait;
        [SerializeField] private Text Name;
        [SerializeField] private GameObject InjuredMarker;

        /// <summary>
        /// Each read wraps the same button in a new stream.
        /// </summary>
        public IObservable<Unit> OnRegularSlotClicked => Button.OnClickAsObservable();

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetPortrait(Sprite sprite)
        {
            Portrait.sprite = sprite;
        }

        public void SetName(string text)
        {
            Name.text = text;
        }

        public void SetInjured(bool injured)
        {
            InjuredMarker.SetActive(injured);
        }
    }
}
