/*
 * Manages the tabbed shop window. Tab clicks, opening and OpenShopAt all go through FocusSection,
 * which unfocuses the previous section, tells every section view whether it is active, and focuses
 * the matching section controller. While a section is shown, the range of displayed item indices
 * is tracked in two bounds. On unfocus, items in that range are reported as seen to the dot
 * highlight service and the bounds are reset. When BlockNonItemClicks is set, tab and close clicks
 * do nothing.
 */
using System;
using System.Collections.Generic;
using MVC;
using UniRx;

namespace ShopWidget
{
    public class ShopController : IShopController
    {
        private readonly IShopViewPresenter _viewPresenter;

        private readonly Dictionary<ShopSection, IShopSectionController> _sectionControllers;
        private readonly Dictionary<ShopSection, IShopSectionViewPresenter> _sectionViewPresenters;
        private readonly IWindowService _windowService;
        private readonly IDotHighlightService _dotHighlightService;
        /// <summary>
        /// Starts at Equipment and is kept while the window is closed, so reopening returns to the
        /// last section.
        /// </summary>
        private ReactiveProperty<ShopSection> _currentShopSection;
        /// <summary>
        /// Displayed index range for the current section. Reset to MaxValue and MinValue so the
        /// first displayed index sets both; with nothing displayed, lower exceeds upper and
        /// SetItemsAsSeen loops zero times.
        /// </summary>
        private int _seenItemsLowerBound;
        private int _seenItemsUpperBound;

        public ShopController(IShopViewPresenter viewPresenter,
            Dictionary<ShopSection, IShopSectionController> sectionControllers,
            Dictionary<ShopSection, IShopSectionViewPresenter> sectionViewPresenters)
        {
            _viewPresenter = viewPresenter;
            _currentShopSection = new ReactiveProperty<ShopSection>(ShopSection.Equipment);
            _sectionControllers = sectionControllers;
            _sectionViewPresenters = sectionViewPresenters;

            _windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
            _dotHighlightService = Singleton<ServiceLocator>.Instance.GetService<IDotHighlightService>();

            ResetSeenBounds();

            IsOpened = new ReactiveProperty<bool>();
            BlockNonItemClicks = false;
            
            _windowService.Register(WindowType.Shop, IsOpened);

            _viewPresenter
                .OnShopSectionTabButtonClick
                .Subscribe(section =>
                {
                    if (BlockNonItemClicks)
                        return;

                    FocusSection(section);
                })
                .AddTo(_viewPresenter);

            _viewPresenter
                .OnCloseButtonClicked()
                .Subscribe(_ =>
                {
                    if (BlockNonItemClicks)
                        return;

                    IsOpened.Value = false;
                })
                .AddTo(_viewPresenter);

            IsOpened
                .Subscribe(open =>
                {
                    _viewPresenter.Open(open);

                    // Opening refocuses the last section, and closing reports that section's
                    // displayed items as seen.
                    if (open)
                        FocusSection(_currentShopSection.Value);
                    else
                        UnfocusSection(_currentShopSection.Value);
                })
                .AddTo(_viewPresenter);

            _dotHighlightService
                .EquipmentSectionState
                .Subscribe(state => _viewPresenter.SetSectionHighlightDot(ShopSection.Equipment, state))
                .AddTo(_viewPresenter);

            _dotHighlightService
                .FurnitureSectionState
                .Subscribe(state => _viewPresenter.SetSectionHighlightDot(ShopSection.Furniture, state))
                .AddTo(_viewPresenter);

            _dotHighlightService
                .DecorationSectionState
                .Subscribe(state => _viewPresenter.SetSectionHighlightDot(ShopSection.Decoration, state))
                .AddTo(_viewPresenter);

            _dotHighlightService
                .ManagerSectionState
                .Subscribe(state => _viewPresenter.SetSectionHighlightDot(ShopSection.Manager, state))
                .AddTo(_viewPresenter);

            _viewPresenter
                .OnItemIndexDisplayed()
                .Subscribe(index =>
                {
                    if (index > _seenItemsUpperBound)
                        _seenItemsUpperBound = index;

                    if (index < _seenItemsLowerBound)
                        _seenItemsLowerBound = index;
                })
                .AddTo(_viewPresenter);
        }

        public ReactiveProperty<ShopSection> CurrentShopSection => _currentShopSection;


        public ReactiveProperty<bool> IsOpened { get; set; }

        public bool BlockNonItemClicks { get; set; }

        /// <summary>
        /// If the window was closed, setting IsOpened first refocuses the last section through the
        /// subscription. FocusSection then switches to the requested section, unfocusing the
        /// previous one. An index of -1 is the default passed to the section controller.
        /// </summary>
        public void OpenShopAt(ShopSection section, int index = -1)
        {
            IsOpened.Value = true;
            FocusSection(section, index);
        }

        private void SetItemsAsSeen()
        {
            var seenItems = new List<string>();

            // Walks the range inclusively, e.g. bounds 3 and 7 cover five items, and stops at the
            // first null item.
            for (int i = _seenItemsLowerBound; i <= _seenItemsUpperBound; i++)
            {

                IPurchasable item = _sectionControllers[_currentShopSection.Value].GetItemAt(i);
                
                if (item == null)
                    break;

                seenItems.Add(item.GetName());
            }

            if (seenItems.Count > 0)
                _dotHighlightService.ShopItemSeen(seenItems, _currentShopSection.Value);
        }

        private void FocusSection(ShopSection section, int index = -1)
        {
            // AnyOrNone keeps the current section.
            if (section == ShopSection.AnyOrNone)
                section = _currentShopSection.Value;

            _viewPresenter.StopInertia();

            // Refocusing the same section keeps its seen bounds. Switching reports the old
            // section's seen items before the new one takes over.
            if (section != _currentShopSection.Value && _currentShopSection.Value != ShopSection.AnyOrNone)
                UnfocusSection(_currentShopSection.Value);

            foreach (var sectionViewPresenter in _sectionViewPresenters)
            {
                sectionViewPresenter.Value.FocusSection(sectionViewPresenter.Key == section);
            }

            // Throws KeyNotFoundException if the section has no controller in the dictionary.
            _sectionControllers[section].Focus(index);

            // Assigned last, so UnfocusSection above still reads the old section inside
            // SetItemsAsSeen.
            _currentShopSection.Value = section;
        }

        private void UnfocusSection(ShopSection section)
        {
            // Rooms items are never reported as seen, but the bounds are still reset.
            if (section != ShopSection.Rooms)
                SetItemsAsSeen();

            _sectionControllers[section].Unfocus();

            ResetSeenBounds();
        }

        private void ResetSeenBounds()
        {
            _seenItemsLowerBound = int.MaxValue;
            _seenItemsUpperBound = int.MinValue;
        }
    }
}
