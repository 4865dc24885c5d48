/*
 * Unity view for one competition row. It shows the stat icon and name, the type, the remaining
 * time and a free-text last column, marks whether a regular is competing, and tints its base to
 * show selection. Row clicks reach the caller through OnSelected, and locking disables those
 * clicks while laying a message panel over the row.
 */
using MVC;
using UniRx;
using UnityEngine;
using System;

namespace TournamentWindow
{
    public class CompetitionViewPresenter : BaseViewPresenter, ICompetitionViewPresenter
    {
        [SerializeField]
        private GameObject StrengthIcon;
        [SerializeField]
        private GameObject SpeedIcon;
        [SerializeField]
        private GameObject BeautyIcon;

        [SerializeField]
        private UnityEngine.UI.Text StatNameText;
        [SerializeField]
        private UnityEngine.UI.Text TypeText;
        [SerializeField]
        private UnityEngine.UI.Text TimeRemainingText;
        [SerializeField]
        private UnityEngine.UI.Text EquipmentNameText;

        [SerializeField]
        private GameObject Tick;
        [SerializeField]
        private UnityEngine.UI.Image Base;
        [SerializeField]
        private UnityEngine.UI.Button Button;

        /// <summary>
        /// Serves as the unselected tint; default(Color) is fully transparent black, so without an
        /// inspector value the base of an unselected row is invisible.
        /// </summary>
        [SerializeField]
        private Color GrayColor = default(Color);

        [SerializeField]
        private GameObject LockedPanel;
        [SerializeField]
        private UnityEngine.UI.Text LockedMessage;

        /// <summary>
        /// Loaded in Awake; SetSelected reads it, so selection can't be set before Awake has run.
        /// </summary>
        private ThemeSettings _theme;

        public void SetStat(StatName statName)
        {
            // At most one icon stays visible, and any StatName value other than these three hides
            // all of them.
            StrengthIcon.SetActive(statName == StatName.Strength);
            SpeedIcon.SetActive(statName == StatName.Speed);
            BeautyIcon.SetActive(statName == StatName.Beauty);
            // The label is the enum member's name as written, so StatName.Speed shows "Speed".
            StatNameText.text = statName.ToString();
        }

        public void SetType(string text)
        {
            TypeText.text = text;
        }

        public void SetRemainingTime(string text)
        {
            TimeRemainingText.text = text;
        }

        public void SetLastColumn(string text)
        {
            EquipmentNameText.text = text;
        }

        public void SetIsRegularCustomerCompeting(bool isCompeting)
        {
            Tick.SetActive(isCompeting);
        }

        public IObservable<Unit> OnSelected()
        {
            return Button.OnClickAsObservable();
        }

        public void SetSelected(bool selected)
        {
            Base.color = selected ? _theme.MainColor1 : GrayColor;
        }

        public void SetLockedText(string text)
        {
            LockedMessage.text = text;
        }

        public void SetIsLocked(bool locked)
        {
            // A non-interactable button emits no clicks, so OnSelected stays silent while the row
            // is locked.
            Button.interactable = !locked;
            LockedPanel.SetActive(locked);
        }

        private void Awake()
        {
            _theme = ServiceLocator.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
        }
    }
}
