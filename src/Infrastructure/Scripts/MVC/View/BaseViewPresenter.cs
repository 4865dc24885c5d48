/*
 * Base classes for view presenters. They expose Unity lifecycle events as UniRx streams, and the
 * window variant adds a close stream that fires from either close button.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace MVC
{
    public class BaseViewPresenter : ObservableTriggerBase, IBaseViewPresenter
    {
        /// <summary>
        /// Left empty, so destroying the view sends no completion signal from this trigger itself.
        /// </summary>
        protected override void RaiseOnCompletedOnDestroy()
        {
        }

        public IObservable<Unit> OnAwake()
        {
            return this.AwakeAsObservable();
        }

        public IObservable<Unit> OnDestroy()
        {
            return this.OnDestroyAsObservable();
        }

        public IObservable<Unit> OnStart()
        {
            return this.StartAsObservable();
        }
    }

    public class BaseWindowViewPresenter : BaseViewPresenter
    {
        [SerializeField]
        private Button CloseButton;
        
        [SerializeField]
        private Button BackgroundCloseButton;

        public IObservable<Unit> OnCloseButtonClicked()
        {
            // Because the two streams are merged, a subscriber gets one Unit for each click on
            // either button.
            return Observable.Merge(CloseButton.OnClickAsObservable(), BackgroundCloseButton.OnClickAsObservable());
        }
    }
}
