/*
 * Builds the max-customers widget controller around the serialized view presenter when the base
 * installer calls Install.
 */
using MVC;
using UnityEngine;

namespace MaxCustomersWidget
{
    public class MaxCustomersWidgetInstaller : Installer<MaxCustomersWidgetController>
    {
        [SerializeField] private MaxCustomersWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            _controller = new MaxCustomersWidgetController(ViewPresenter);
        }
    }
}
