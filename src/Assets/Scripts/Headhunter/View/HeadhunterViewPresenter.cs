/*
 * Presents the headhunter window: a confirmation dialog with cost text and OK/Cancel click
 * streams, a main panel, and a pool of staff item views inside a scrolling container. Each read of
 * a click property builds a fresh stream from its buttons. GetItemAt creates items on demand and
 * reuses them. OpenMainWindow hides every pooled item, so only the items fetched again afterwards
 * are shown. Awake creates the pool and fetches the services, and the other members rely on it
 * having run.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MVC;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;


namespace HeadhunterWidget
{
    public class HeadhunterViewPresenter : BaseWindowViewPresenter, IHeadhunterViewPresenter
    {
        [SerializeField] private GameObject Base;
        [SerializeField] private GameObject ConfirmOpenDialog;
        [SerializeField] private Text ConfirmOpenText;
        [SerializeField] private Button ConfirmOpenOKButton;
        [SerializeField] private Text ConfirmOpenOKButtonText;
        [SerializeField] private Button ConfirmOpenCancelButton;
        [SerializeField] private FreeContractViewPresenter FreeContractViewPresenter;
        [SerializeField] private Button HeadhunterPageButton;
        [SerializeField] private Button ItemContainerButton;
        [SerializeField] private ScrollRect ItemScroller;
        [SerializeField] private RectTransform ItemContainer;
        [SerializeField] private GameObject ItemPrefab;

        private IUnityService _unityService;
        private List<IStaffItemViewPresenter> _itemsPool;
        private ThemeSettings _theme;

        public IObservable<Unit> ConfirmOpenButtonClicked
        {
            get { return ConfirmOpenOKButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> CancelOpenButtonClicked
        {
            get { return ConfirmOpenCancelButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> CloseActiveItemButtonClicked
        {
            // A click on either the page background or the item container closes the active item.
            get { return HeadhunterPageButton.OnClickAsObservable().Merge(ItemContainerButton.OnClickAsObservable()); }
        }

        public IObservable<float> OnScroll
        {
            get
            {
                // The query captures lastFrameX, so each read of OnScroll gets its own tracker
                // starting at 0.
                float lastFrameX = 0;
                // Samples the container's x each frame and emits it only when it has moved more
                // than one unit from the last emitted value. From 0, a move to 0.5 emits nothing
                // and a move to 3 emits 3. The next value is then compared with 3.
                return (from _ in gameObject.UpdateAsObservable() let x = ItemContainer.anchoredPosition.x where lastFrameX != x && Mathf.Abs(lastFrameX - x) > 1 select lastFrameX = x);
            }
        }

        public IStaffItemViewPresenter GetItemAt(int index)
        {
            // One call adds at most one item, so indexes are expected in ascending order from 0.
            if (_itemsPool.Count <= index) _itemsPool.Add(_unityService.InstantiateView<IStaffItemViewPresenter>(ItemPrefab, ItemContainer));
            _itemsPool[index].SetActive(true);
            return _itemsPool[index];
        }

        public void OpenConfirmationDialog()
        {
            ConfirmOpenDialog.SetActive(true);
        }

        public void CloseMainWindow() => Base.SetActive(false);

        public void OpenMainWindow()
        {
            ConfirmOpenDialog.SetActive(false);
            // Pooled items are hidden, not destroyed, so GetItemAt can re-activate them.
            foreach (var item in _itemsPool)
            {
                item.SetActive(false);
            }

            Base.SetActive(true);
        }

        public void HideConfirmDialog()
        {
            ConfirmOpenDialog.SetActive(false);
        }

        public void SetConfirmOpenText(int costToOpen)
        {
            ConfirmOpenText.text = CurrencyFormatter.CurrencyToString(costToOpen);
        }

        public void SetConfirmButtonTextColor(bool enoughCoins)
        {
            // Shows the OK text in the theme's main colour when the cost is affordable and in its
            // negative colour when it is not.
            ConfirmOpenOKButtonText.color = enoughCoins ? _theme.MainColor2 : _theme.NegativeColor;
        }

        private void Awake()
        {
            _itemsPool = new List<IStaffItemViewPresenter>();
            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
            _theme = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<ThemeSettings>();
        }
    }
}
