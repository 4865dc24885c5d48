/*
 * Fills the customer stats panel: three stats that each have a value text, an XP number and a fill
 * bar, plus an injury panel with a recovery time, a speed-up button and a looping heartbeat on the
 * injury icon. SetInjury shows the panel and starts the heartbeat, and HideInjury kills the
 * heartbeat and hides the panel, so the two calls bracket each injury. The heartbeat tween is the
 * only state held here.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace RegularCustomerSelectionWidget
{
    public class InfoPanelViewPresenter : BaseViewPresenter, IInfoPanelViewPresenter
    {
        [SerializeField]
        private Text StrengthStat;

        [SerializeField]
        private Text StrengthXP;

        [SerializeField]
        private Image StrengthBar;

        [SerializeField]
        private Text SpeedStat;

        [SerializeField]
        private Text SpeedXP;

        [SerializeField]
        private Image SpeedBar;

        [SerializeField]
        private Text BeautyStat;

        [SerializeField]
        private Text BeautyXP;

        [SerializeField]
        private Image BeautyBar;

        [SerializeField]
        private GameObject InjuryPanel;

        [SerializeField]
        private Image InjuryIcon;

        [SerializeField]
        private Text InjuryLabel;

        [SerializeField]
        private Text InjuryNumber;

        [SerializeField]
        private Button SpeedupButton;

        /// <summary>
        /// Running heartbeat sequence, or null when no injury is shown; it is kept so it can be
        /// killed later and is not started twice.
        /// </summary>
        private Tween _heartbeatAnim;

        public void SetBeauty(string text)
        {
            BeautyStat.text = text;
        }

        public void SetSpeed(string text)
        {
            SpeedStat.text = text;
        }

        public void SetStrength(string text)
        {
            StrengthStat.text = text;
        }

        /// <summary>
        /// barFill goes to Image.fillAmount, which Unity clamps to 0..1; for example, 0.25 fills a
        /// quarter of the bar.
        /// </summary>
        public void SetStrengthProgress(int xp, float barFill)
        {
            StrengthXP.text = xp.ToString();
            StrengthBar.fillAmount = barFill;
        }

        public void SetSpeedProgress(int xp, float barFill)
        {
            SpeedXP.text = xp.ToString();
            SpeedBar.fillAmount = barFill;
        }

        public void SetBeautyProgress(int xp, float barFill)
        {
            BeautyXP.text = xp.ToString();
            BeautyBar.fillAmount = barFill;
        }

        public void HideInjury()
        {
            // The loop is infinite, so it must be killed here; otherwise it would keep scaling the
            // icon after the panel is hidden.
            if (_heartbeatAnim != null)
            {
                _heartbeatAnim.Kill();
            }
            _heartbeatAnim = null;
            InjuryPanel.SetActive(false);
        }

        public void SetInjury(string text)
        {
            InjuryPanel.SetActive(true);
            AnimateHeartbeat();
            InjuryLabel.text = text;
        }

        public void SetInjuryTime(string text)
        {
            InjuryNumber.gameObject.SetActive(true);
            InjuryNumber.text = text;
        }

        public void SetSpeedUpButtonVisible(bool visible)
        {
            SpeedupButton.gameObject.SetActive(visible);
        }

        public IObservable<Unit> OnInjurySpeedUpButtonPressed()
        {
            return SpeedupButton.OnClickAsObservable();
        }

        private void AnimateHeartbeat()
        {
            // Repeated SetInjury calls reuse the running loop instead of stacking a second
            // sequence.
            if (_heartbeatAnim != null && _heartbeatAnim.IsActive())
            {
                return;
            }

            // One cycle grows the icon to 1.5x in 0.15 s, shrinks it back in 0.15 s and then rests
            // 2 s, giving a beat every 2.3 s; -1 loops forever, and SetUpdate(true) runs it on
            // unscaled time so it keeps beating when timeScale is 0.
            var sequence = DOTween.Sequence();
            sequence.Append(InjuryIcon.transform.DOScale(Vector3.one * 1.5f, 0.15f));
            sequence.Append(InjuryIcon.transform.DOScale(Vector3.one, 0.15f));
            sequence.AppendInterval(2);
            sequence.SetLoops(-1);
            sequence.SetUpdate(true);
            sequence.Play();

            _heartbeatAnim = sequence;
        }
    }
}
