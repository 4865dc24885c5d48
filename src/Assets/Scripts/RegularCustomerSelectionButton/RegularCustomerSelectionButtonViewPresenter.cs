/*
 * Presents a sliding drawer of regular-customer slots with a buy-more button placed after them.
 * Slot views are children of the scroll content; they are reused by index, or instantiated when
 * the index is past the child count. A layout request is applied two frames later, once Unity has
 * sized the content. The layout puts the buy button past the slots, parks a closed drawer to the
 * left and limits the viewport width. OpenCloseDrawer tweens the drawer between 0 and that
 * negative offset.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MEC;
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace RegularCustomerSelectionButton
{
    public class RegularCustomerSelectionButtonViewPresenter : BaseViewPresenter, IRegularCustomerSelectionButtonViewPresenter
    {
        [SerializeField] private RectTransform DrawerTransform;
        [SerializeField] private RectTransform RegularSlotsScrollContent;
        [SerializeField] private RectTransform Viewport;
        [SerializeField] private Button BuyMoreSlotsButton;
        [SerializeField] private Button RegularButton;
        [SerializeField] private GameObject RegularSlotViewPrefab;

        private IUnityService _unityService;
        private bool _isOpen;
        private Tween _drawerAnim;

        /// <summary>
        /// Gap in layout units between the slots and the buy button; it is counted twice in the
        /// closed offset.
        /// </summary>
        private const float BUTTON_MARGIN = 2;
        private const float VIEWPORT_EXTRA_WIDTH = 34;
        /// <summary>
        /// The widest the visible slot area may grow; wider content scrolls.
        /// </summary>
        private const float MAX_VIEWPORT_WIDTH = 634;

        public IObservable<Unit> OnBuyRegularButtonClicked
        {
            get { return BuyMoreSlotsButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> OnRegularButtonClicked
        {
            get { return RegularButton.OnClickAsObservable(); }
        }

        public void DisableAllRegularSlotViewPresenters()
        {
            for (int i = 0; i < RegularSlotsScrollContent.childCount; i++)
            {
                RegularSlotsScrollContent.GetChild(i).gameObject.SetActive(false);
            }
        }

        public IRegularSlotViewPresenter GetOrInstantiateRegularSlotViewPresenterAt(int index)
        {
            // The new view becomes the last child, so indexes must be requested in order for the
            // index and the child position to match.
            if (RegularSlotsScrollContent.childCount <= index)
                return _unityService.InstantiateView<IRegularSlotViewPresenter>(RegularSlotViewPrefab, RegularSlotsScrollContent);
            return RegularSlotsScrollContent.GetChild(index).GetComponent<IRegularSlotViewPresenter>();
        }

        public void OpenCloseDrawer(bool open)
        {
            _isOpen = open;
            var targetPosition = 0f;
            if (!_isOpen)
                targetPosition -= CalculateDrawerClosePosition();
            if (_drawerAnim != null)
                _drawerAnim.Kill();
            // Snapping rounds the position to whole pixels, and SetUpdate(true) runs the tween on
            // unscaled time, so it still moves while timeScale is 0.
            _drawerAnim = DrawerTransform.DOAnchorPosX(targetPosition, 0.4f, true).SetUpdate(true);
        }

        public void UpdateBuyRegularButtonPosition()
        {
            Timing.RunCoroutine(UpdateBuyRegularButtonPositionOnNextFrame());
        }

        public void LateInit()
        {
            UpdateBuyRegularButtonPosition();
        }

        private void Awake()
        {
            // Registered in Awake so other objects can look it up from their Start.
            Singleton<ServiceLocator>.Instance.RegisterService(this);
            _unityService = Singleton<ServiceLocator>.Instance.GetService<IUnityService>();
        }

        private void Start()
        {
            UpdateBuyRegularButtonPosition();
        }

        private IEnumerator<float> UpdateBuyRegularButtonPositionOnNextFrame()
        {
            // Two frames are waited so that the layout has resized the scroll content before its
            // width is read.
            yield return Timing.WaitForOneFrame;
            yield return Timing.WaitForOneFrame;
            var buyMoreRegularsTrans = (RectTransform) BuyMoreSlotsButton.transform;
            var anchoredPos = buyMoreRegularsTrans.anchoredPosition;
            var regularSlotsWidth = Mathf.Min(MAX_VIEWPORT_WIDTH, RegularSlotsScrollContent.rect.width);
            // With content 800 wide, the width is limited to 634, so the button sits at x = 636.
            anchoredPos.x = regularSlotsWidth + BUTTON_MARGIN;
            buyMoreRegularsTrans.anchoredPosition = anchoredPos;
            // A closed drawer is moved at once with no tween, so it stays hidden when the content
            // width changes.
            if (!_isOpen)
            {
                var newPos = DrawerTransform.anchoredPosition;
                newPos.x = -CalculateDrawerClosePosition();
                DrawerTransform.anchoredPosition = newPos;
            }

            var viewportSize = Viewport.sizeDelta;
            // With content 300 wide and a button 80 wide, the width is min(634 + 40, 300 + 34) =
            // 334.
            viewportSize.x = Mathf.Min(MAX_VIEWPORT_WIDTH + buyMoreRegularsTrans.rect.width / 2, RegularSlotsScrollContent.rect.width + VIEWPORT_EXTRA_WIDTH);
            Viewport.sizeDelta = viewportSize;
        }

        private float CalculateDrawerClosePosition()
        {
            return RegularSlotsScrollContent.rect.width + ((RectTransform) BuyMoreSlotsButton.transform).rect.width + BUTTON_MARGIN * 2;
        }
    }
}
