/*
 * Two ways to obtain a StaminaWidgetController. The scene installer builds one around the
 * StaminaWidgetViewPresenter on its own GameObject, and the prefab installer takes the controller
 * from the StaminaWidgetInstaller on the object it instantiated.
 */
using MVC;
using UnityEngine;

namespace StaminaWidget
{
    public class StaminaWidgetInstaller : Installer<StaminaWidgetController>
    {
        protected override void Install()
        {
            base.Install();
            StaminaWidgetViewPresenter viewPresenter = GetComponent<StaminaWidgetViewPresenter>();
            _controller = new StaminaWidgetController(viewPresenter);
        }
    }

    public class StaminaWidgetPrefabInstaller : PrefabInstaller<StaminaWidgetController>
    {
        protected override void AfterInstall(UnityEngine.GameObject go)
        {
            _controller = go.GetComponent<StaminaWidgetInstaller>().GetController();
        }
    }
}
