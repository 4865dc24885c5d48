/*
 * Shows and hides the widget's root by toggling its CanvasGroup, and reports each close on
 * OnClose.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionWidget
{
    public class RegularCustomerSelectionWidgetViewPresenter : BaseViewPresenter, IRegularCustomerSelectionWidgetViewPresenter
    {
        [SerializeField]
        private CanvasGroup Base;

        private readonly Subject<Unit> _onClose = new Subject<Unit>();

        public IObservable<Unit> OnClose()
        {
            return _onClose;
        }

        public void Open()
        {
            Base.interactable = true;
            Base.alpha = 1f;
            Base.blocksRaycasts = true;
        }

        /// <summary>
        /// Hides without deactivating, by setting alpha to 0 and blocking no raycasts; OnClose
        /// fires on every call, even when the widget is already closed.
        /// </summary>
        public void Close()
        {
            Base.interactable = false;
            Base.alpha = 0f;
            Base.blocksRaycasts = false;
            _onClose.OnNext(Unit.Default);
        }
    }
}
