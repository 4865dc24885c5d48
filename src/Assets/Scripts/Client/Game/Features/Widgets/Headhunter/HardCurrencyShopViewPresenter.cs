/*
 * Unity view for the hard-currency shop. It shows or hides its root object and keeps a growing
 * pool of item views under a container, and those views are created on demand and switched off
 * rather than destroyed. The pool and the Unity service are set up in Awake, so GetItemAt and
 * DeactivateAllItems need Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using MVC;

namespace HardCurrencyShop
{
    public class HardCurrencyShopViewPresenter : BaseWindowViewPresenter, IHardCurrencyShopViewPresenter
    {
        [SerializeField] private GameObject Base;
        [SerializeField] private RectTransform ItemContainer;
        [SerializeField] private GameObject ItemPrefab;
        
        private List<IHardCurrencyItemViewPresenter> _itemsPool;
        private IUnityService _unityService;

        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }
        
        public IHardCurrencyItemViewPresenter GetItemAt(int index)
        {
            // Only one view is added per call, so callers must request indices in order from zero;
            // an index more than one past the end would be out of range.
            if (_itemsPool.Count <= index)
            {
                _itemsPool.Add(_unityService.InstantiateView<IHardCurrencyItemViewPresenter>(ItemPrefab,
                    ItemContainer));
            }

            _itemsPool[index].SetActive(true);
            return _itemsPool[index];
        }
        
        public void DeactivateAllItems()
        {
            foreach (IHardCurrencyItemViewPresenter itemViewPresenter in _itemsPool)
            {
                itemViewPresenter.SetActive(false);
            }
        }
        
        private void Awake()
        {
            _itemsPool = new List<IHardCurrencyItemViewPresenter>();
            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
        }
    }
}
