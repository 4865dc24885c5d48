/*
 * Dialog window view that opens and closes its base panel with animation and swaps in one content
 * view at a time. The content is either a rewards view or a message box. OnClose emits only after
 * an animated hide finishes, so listeners run once the panel is gone.
 */
using System;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DialogBox
{
    public class DialogBoxViewPresenter : BaseWindowViewPresenter, IDialogBoxViewPresenter
    {
        [SerializeField]
        private Transform Base;
        [SerializeField]
        private Text Title;
        [SerializeField]
        private Transform ContentContainer;

        [Header("Prefabs")]
        [SerializeField]
        private GameObject RewardsContentPrefab;
        [SerializeField]
        private GameObject MessageBoxPrefab;

        private readonly Subject<Unit> _onClose = new Subject<Unit>();
        private GameObject _content;

        /// <summary>
        /// Toggles the panel with no animation and without emitting OnClose.
        /// </summary>
        public void ShowHideImmediately(bool show)
        {
            Base.gameObject.SetActive(show);
        }

        /// <summary>
        /// Opening activates and animates the panel. Closing waits for the close animation, then
        /// deactivates the panel and notifies OnClose.
        /// </summary>
        public void ShowHide(bool show)
        {
            if (show)
            {
                Base.gameObject.SetActive(true);
                Base.AnimateOpen();
                return;
            }

            Base.AnimateClose(() =>
            {
                Base.gameObject.SetActive(false);
                _onClose.OnNext(Unit.Default);
            });
        }

        public void SetTitle(string text)
        {
            Title.text = text;
        }

        public IRewardsContentViewPresenter InstantiateRewardsContentView()
        {
            return InstantiateContent<IRewardsContentViewPresenter>(RewardsContentPrefab);
        }

        public IMessageBoxViewPresenter InstantiateMessageBoxViewPresenter()
        {
            return InstantiateContent<IMessageBoxViewPresenter>(MessageBoxPrefab);
        }

        public IObservable<Unit> OnClose()
        {
            return _onClose;
        }

        /// <summary>
        /// Any previous content is destroyed before the new view is instantiated under
        /// ContentContainer, so only one content view is tracked.
        /// </summary>
        private T InstantiateContent<T>(GameObject prefab) where T : IBaseViewPresenter
        {
            if (_content != null)
                Destroy(_content);

            var view = Singleton<ServiceLocator>.Instance.GetService<IUnityService>().InstantiateView<T>(prefab, ContentContainer);
            // The view is cast through object because the generic interface type cannot be cast to
            // Component directly.
            _content = ((Component) (object) view).gameObject;
            return view;
        }
    }
}
