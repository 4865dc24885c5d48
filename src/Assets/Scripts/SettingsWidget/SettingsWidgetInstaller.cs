/*
 * Runs the base install first, then creates the settings controller from the serialized view
 * presenter and registers it with the service locator.
 */
using MVC;
using UnityEngine;

namespace SettingsWidget
{
    public class SettingsWidgetInstaller : Installer<SettingsWidgetController>
    {
        [SerializeField] private SettingsWidgetViewPresenter VolumeViewPresenter;

        protected override void Install()
        {
            base.Install();
            
            _controller = new SettingsWidgetController(VolumeViewPresenter);

            Singleton<ServiceLocator>.Instance.RegisterService(_controller);
        }
    }
}
