/*
 * Installer for the tasks widget. It delays both the base installation and the creation of its
 * controller by two frames with a MEC coroutine, so _controller isn't assigned by this class until
 * those frames have passed.
 */
using MEC;
using MVC;
using UnityEngine;
using System.Collections.Generic;

namespace TasksWidget
{
    public class TasksWidgetInstaller : Installer<TasksWidgetController>
    {
        [SerializeField]
        private TasksWidgetViewPresenter ViewPresenter;

        protected override void Install()
        {
            Timing.RunCoroutine(LateLateInit());
        }

        private IEnumerator<float> LateLateInit()
        {
            yield return Timing.WaitForOneFrame;
            yield return Timing.WaitForOneFrame;
            base.Install();
            _controller = new TasksWidgetController(ViewPresenter, new TasksWidgetRepository());
        }
    }
}
