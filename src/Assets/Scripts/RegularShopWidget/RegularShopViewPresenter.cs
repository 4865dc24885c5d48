/*
 * Window view for the regular shop. It toggles its base object and hands out pooled item views,
 * which are created lazily from a prefab under the item container. Awake must run before any item
 * is requested, because Awake creates the pool and fetches the Unity service.
 */
using System;
using System.Collections.Generic;
using MVC;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace RegularShopWidget
{
    public class RegularShopViewPresenter : BaseWindowViewPresenter, IRegularShopViewPresenter
    {
        [SerializeField] private GameObject Base;
        [SerializeField] private ScrollRect ItemScroller;
        [SerializeField] private RectTransform ItemContainer;
        [SerializeField] private GameObject ItemPrefab;

        private List<IRegularItemViewPresenter> _itemsPool;
        private IUnityService _unityService;

        public IRegularItemViewPresenter GetRegularItemViewPresenterAt(int index)
        {
            // Adds at most one view per call, so indices must be requested in order: with 3 pooled
            // views, asking for index 3 creates the fourth.
            if (_itemsPool.Count <= index)
            {
                _itemsPool.Add(_unityService.InstantiateView<IRegularItemViewPresenter>(ItemPrefab, ItemContainer));
            }

            return _itemsPool[index];
        }

        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }

        public void DisableAllItemViewPresenters()
        {
            // Hides every pooled view without destroying it, so the views stay in the pool for
            // reuse by index.
            _itemsPool.ForEach(vp => vp.SetActive(false));
        }

        void Awake()
        {
            _itemsPool = new List<IRegularItemViewPresenter>();
            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
        }
    }
}
