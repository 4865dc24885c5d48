/*
 * Unity view for the settings window. It shows or hides the Base object, exposes the login button
 * and both volume sliders as observables, and writes slider positions and version texts as the
 * controller asks.
 */
using System;
using Cloud;
using MVC;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace SettingsWidget
{
    public class SettingsWidgetViewPresenter : BaseWindowViewPresenter, ISettingsWidgetViewPresenter
    {
        [SerializeField] private GameObject Base;
        [SerializeField] private Slider BgmSlider;
        [SerializeField] private Slider SfxSlider;
        [SerializeField] private Button LoginSettingsButton;
        [SerializeField] private Text VersionText;
        [SerializeField] private Text VersionCodeText;

        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }

        public IObservable<Unit> OnLoginSettingsButtonClicked()
        {
            return LoginSettingsButton.OnClickAsObservable();
        }

        /// <summary>
        /// Each access builds a new observable over the slider's change event, so separate
        /// subscribers do not share one stream.
        /// </summary>
        public IObservable<float> OnBgmSliderMoved => BgmSlider.OnValueChangedAsObservable();

        public IObservable<float> OnSfxSliderMoved => SfxSlider.OnValueChangedAsObservable();

        public void SetBgmSliderValue(float value)
        {
            BgmSlider.value = value;
        }

        public void SetSfxSliderValue(float value)
        {
            SfxSlider.value = value;
        }

        public void SetVersion(string version)
        {
            VersionText.text = version;
        }
        
        public void SetVersionCode(int versionCode)
        {
            // The version code is shown in parentheses, e.g. 42 becomes "(42)".
            VersionCodeText.text = "(" + versionCode.ToString() + ")";
        }
    }
}
