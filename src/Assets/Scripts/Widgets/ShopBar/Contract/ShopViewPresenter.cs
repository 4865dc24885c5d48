/*
 * Shop window view with section tab buttons and dots, title texts, and a horizontal strip of
 * pooled item views that it exposes to a ScrollViewVirtualizationController created in Awake. Item
 * views are created lazily by GetItemAt and kept in the pool. The virtualizer reads the layout
 * metrics and OnScroll, then calls ActivateAt, which reports shown indices through
 * OnItemIndexDisplayed. Scroll jumps from OpenShopAt and SetScrollPos are deferred two frames and
 * then tweened.
 */
using MVC;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine.UI;
using UnityEngine;
using System.Linq;
using System;
using System.Collections;
using DG.Tweening;
using MEC;
using ScrollViewVirtualization;

namespace ShopWidget
{
    public class ShopViewPresenter : BaseWindowViewPresenter, IShopViewPresenter, IScrollRectViewPresenter
    {
        [SerializeField] private GameObject Base;
        [SerializeField] private Button[] SectionButtons;
        [SerializeField] private Image[] SectionHighlightDots;
        [SerializeField] private ScrollRect ItemScroller;
        [SerializeField] private RectTransform ItemContainer;
        [SerializeField] private GameObject ItemPrefab;
        [SerializeField] private Text SectionTitle;
        [SerializeField] private Text UnlocksText;

        /// <summary>
        /// Grows only through GetItemAt; its Count is ItemCount, which OnScroll and the virtualizer
        /// read.
        /// </summary>
        private List<IShopItemViewPresenter> _itemsPool;
        private IUnityService _unityService;
        private IDotHighlightService _dotHighlightService;

        private Subject<int> _onItemDisplayedSubject;

        void Awake()
        {
            _itemsPool = new List<IShopItemViewPresenter>();
            _unityService = ServiceLocator.Instance.GetService<IUnityService>();
            _dotHighlightService = ServiceLocator.Instance.GetService<IDotHighlightService>();

            _onItemDisplayedSubject = new Subject<int>();

            InitVirtualization();
        }



        public IObservable<ShopSection> OnShopSectionTabButtonClick
        {
            get
            {
                IObservable<ShopSection>[] sectionObservables = new IObservable<ShopSection>[SectionButtons.Length];
                for (int i = 0; i < SectionButtons.Length; i++)
                {
                    // Copied into a local so each lambda keeps its own value instead of sharing
                    // the loop variable; button 0 yields section 1 and button 2 yields section 3.
                    int index = i + 1;
                    sectionObservables[i] = SectionButtons[i].OnClickAsObservable().Select(_ => (ShopSection)index);
                }
                return Observable.Merge(sectionObservables);
            }
        }

        public void Open(bool shouldOpen)
        {
            Base.SetActive(shouldOpen);
        }

        public IShopItemViewPresenter GetItemAt(int index)
        {
            // Adds at most one view per call, so indices must be requested in order: with three
            // pooled views, index 3 creates a fourth, but index 5 fails on the list access below.
            if (_itemsPool.Count <= index)
            {
                _itemsPool.Add(_unityService.InstantiateView<IShopItemViewPresenter>(ItemPrefab, ItemContainer));
            }
            _itemsPool[index].SetActive(true); 
            return _itemsPool[index];
        }

        public IObservable<int> OnItemIndexDisplayed()
        {
            return _onItemDisplayedSubject;
        }

        public void DeactivateAllItems()
        {
            // Views are only hidden, not removed, so later GetItemAt calls reuse them by index.
            foreach (IShopItemViewPresenter presenter in _itemsPool)
            {
                presenter.SetActive(false);
            }
        }

        public void StopInertia()
        {
            ItemScroller.StopMovement();
        }

        public void OpenShopAt(int focusItem)
        {
            Timing.RunCoroutine(OpenShopAtCoroutine(focusItem));
        }

        public void SetShopSection(string title, string unlocked)
        {
            SectionTitle.text = title;
            UnlocksText.text = unlocked;
        }

        public float GetScrollPosition()
        {
            return ItemContainer.anchoredPosition.x;
        }

        public void SetScrollPos(float scrollRectPos)
        {
            Timing.RunCoroutine(SetScrollPositionCoroutine(scrollRectPos));
        }

        public void SetSectionHighlightDot(ShopSection section, DotHighlightState state)
        {
            // Dots are indexed from section 1, matching the tab-to-section mapping.
            Image dot = SectionHighlightDots[(int)section - 1];
            _dotHighlightService.SetHighlight(dot, state); 
        }

        public void ForceScrollVirtualizationUpdate()
        {
            // Consumed and cleared by the next frame's OnScroll filter.
            _forceVirtualizationUpdate = true;
        }

        private IEnumerator<float> OpenShopAtCoroutine(int index)
        {
            // Both waits place the jump two frames after the call, and the target position is
            // computed only then.
            yield return Timing.WaitForOneFrame;
            yield return Timing.WaitForOneFrame;
            float pos = GetScrollPositionForItem(index);
            SetScrollPositionDirectly(pos);
        }

        private IEnumerator<float> SetScrollPositionCoroutine(float scrollRectPos)
        {
            yield return Timing.WaitForOneFrame;
            yield return Timing.WaitForOneFrame;
            SetScrollPositionDirectly(scrollRectPos);
        }

        private void SetScrollPositionDirectly(float pos)
        {
            // Tweens x over 0.2 seconds with integer snapping and keeps y. It runs on unscaled
            // time, so a zero timescale does not stall it.
            ItemContainer.DOAnchorPos(new Vector3(pos, ItemContainer.anchoredPosition.y), 0.2f, true).SetUpdate(true);
        }

        [SerializeField] private RectTransform Content;
        [SerializeField] private HorizontalLayoutGroup ContentLayoutGroup;
        [SerializeField] private RectTransform ViewPort;

        public IObservable<float> OnScroll
        {
            get
            {
                // State for each subscription: each read of OnScroll gets its own last x and item
                // count.
                float lastFrameX = 0;
                int lastFrameItemCount = 0;
                return gameObject
                    .UpdateAsObservable()
                    .Select(_ => Content.anchoredPosition.x)
                    .Where((x) => 
                        {
                            // Emits when forced, when the content has moved more than one item
                            // width since the last emission, or when the pool size changed. With
                            // ItemSize 200 and the last emission at 0, x = -150 is filtered out,
                            // while x = -250 emits and becomes the new reference.
                            bool update = _forceVirtualizationUpdate || Mathf.Abs(lastFrameX - x) > ItemSize || ItemCount != lastFrameItemCount;
                            // The force flag is cleared every frame whether or not anything emits,
                            // so a request lasts one frame.
                            _forceVirtualizationUpdate = false;
                            if (update)
                            {
                                lastFrameX = x;
                                lastFrameItemCount = ItemCount;
                            }
                            return update;
                        });
            }
        }

        public float StartMargin { get { return ContentLayoutGroup.padding.left; } }
        public float Spacing { get { return ContentLayoutGroup.spacing; } }
        public float ViewportSize { get { return ViewPort.rect.width; } }
        /// <summary>
        /// Read from the prefab, so one width stands for every item.
        /// </summary>
        public float ItemSize { get { return ((RectTransform)ItemPrefab.transform).rect.width; } }
        public int ItemCount { get { return _itemsPool.Count; } }

        bool _forceVirtualizationUpdate;

        public void ActivateAt(int index, bool activate)
        {
            _itemsPool[index].Activate(activate);
            // Only activation is reported; deactivating an index sends nothing.
            if (activate)
            {
                _onItemDisplayedSubject.OnNext(index);
            }
        }

        public float GetScrollPositionForItem(int itemIndex)
        {
            // Negative because the content slides left to show later items. With margin 20, width
            // 200 and spacing 10, item 3 gives -(20 + 3 × 210) = -650.
            return -(StartMargin + itemIndex * (ItemSize + Spacing));
        }

        void InitVirtualization()
        {
            new ScrollViewVirtualizationController(this);
        }
    }
}
