/*
 * Drives one regular-customer button in the assignment list: it shows a portrait and name, reports
 * clicks, and shows a check mark for selection.
 */
using MVC;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace EntitySelection
{
    public class RegularButtonViewPresenter : BaseViewPresenter, IRegularButtonViewPresenter
    {
        [SerializeField] private Image Portrait;

        [SerializeField] private Text Name;

        [SerializeField] private Button Button;

        [SerializeField] private GameObject CheckMark;

        public IObservable<Unit> OnSelected()
        {
            return Button.OnClickAsObservable();
        }

        /// <summary>
        /// Only the check mark's active state changes here; a click does not toggle it, so
        /// selection shows only when something calls this.
        /// </summary>
        public void SetSelected(bool selected)
        {
            CheckMark.SetActive(selected);
        }

        public void SetName(string text)
        {
            Name.text = text;
        }

        public void SetPortrait(Sprite sprite)
        {
            Portrait.sprite = sprite;
        }
    }
}
