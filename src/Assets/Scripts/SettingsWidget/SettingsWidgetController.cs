/*
 * Connects the settings window to sound volumes, PlayerPrefs and the account login window. Moving
 * a slider updates the sound service and stores the value under "BgmVolume" or "SfxVolume". Each
 * time the window opens, the sliders are reset from those stored values, with 1 as the default
 * when nothing is stored. The window's open state is a ReactiveProperty registered with the window
 * service, and the close button sets it to false.
 */
using MVC;
using UniRx;
using UnityEngine;

namespace SettingsWidget
{
    public class SettingsWidgetController : ISettingsWidgetController
    {
        private readonly ISettingsWidgetViewPresenter _viewPresenter;
        private readonly ISoundService _soundService;
        private readonly IWindowService _windowService;

        public SettingsWidgetController(ISettingsWidgetViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            _soundService = Singleton<ServiceLocator>.Instance.GetService<ISoundService>();
            _windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();

            IsOpened = new ReactiveProperty<bool>();

            _viewPresenter.SetBgmSliderValue(PlayerPrefs.GetFloat("BgmVolume", 1f));
            _viewPresenter.SetSfxSliderValue(PlayerPrefs.GetFloat("SfxVolume", 1f));

            _viewPresenter
                .OnCloseButtonClicked()
                .Subscribe(_ => { IsOpened.Value = false; })
                .AddTo(_viewPresenter);

            // UniRx's slider observable emits the current value on subscribe, so the stored volume
            // set just above also reaches the sound service during construction.
            _viewPresenter
                .OnBgmSliderMoved
                .Subscribe(ChangeBgmVolume)
                .AddTo(_viewPresenter);

            _viewPresenter
                .OnSfxSliderMoved
                .Subscribe(ChangeSfxVolume)
                .AddTo(_viewPresenter);

            _viewPresenter
                .OnLoginSettingsButtonClicked()
                .Subscribe(_ => { _windowService.OpenSpecificWindow(WindowType.AccountLogin);})
                .AddTo(_viewPresenter);

            _windowService.Register(WindowType.Settings, IsOpened);

            IsOpened
                .Subscribe(open =>
                {
                    _viewPresenter.Open(open);

                    if (open)
                        SetVolumeData();
                })
                .AddTo(_viewPresenter);

            _viewPresenter.SetVersion(AppVersionHelper.GetAppVersion());
            _viewPresenter.SetVersionCode(AppVersionHelper.GetVersionCode());
        }

        public ReactiveProperty<bool> IsOpened { get; set; }
        
        /// <summary>
        /// Applies the volume at once and writes it to PlayerPrefs, which Unity persists to disk
        /// later or on PlayerPrefs.Save.
        /// </summary>
        public void ChangeBgmVolume(float volume)
        {
            _soundService.BgmVolume.Value = volume;
            PlayerPrefs.SetFloat("BgmVolume", volume);
        }

        public void ChangeSfxVolume(float volume)
        {
            _soundService.SfxVolume.Value = volume;
            
            PlayerPrefs.SetFloat("SfxVolume", volume);
        }

        /// <summary>
        /// Called on every open so the sliders show the stored values again, with 1 when a key is
        /// missing.
        /// </summary>
        private void SetVolumeData()
        {
            float bgm = PlayerPrefs.GetFloat("BgmVolume", 1f);
            _viewPresenter.SetBgmSliderValue(bgm);
            
            float sfx = PlayerPrefs.GetFloat("SfxVolume", 1f);
            _viewPresenter.SetSfxSliderValue(sfx);
        }
    }
}
