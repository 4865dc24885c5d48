/*
 * Drives the ascension window. It registers an open flag with the window service and shows a
 * random tip each time the window opens. The cost label and its affordable state follow both the
 * crowns and the customer tier, and the stamina and level columns are refreshed on each tier
 * change. The ascend button spends crowns, records analytics, ascends, plays feedback and can push
 * the player's XP level up by one.
 */
using DG.Tweening;
using System;
using UniRx;
using UnityEngine;

namespace AscensionWidget
{
    public class AscensionWidgetController
    {
        private readonly IAscensionWidgetViewPresenter _viewPresenter;
        private readonly IAscensionService _ascensionService;
        private readonly ICrownsService _crownsService;
        private readonly ISoundService _soundService;
        private readonly IVFXService _vfx;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Loaded once here; its tip array is read on each opening.
        /// </summary>
        private readonly TextsSettings _textsSettings;

        public AscensionWidgetController(IAscensionWidgetViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            
            IsOpened = new ReactiveProperty<bool>();

            _ascensionService = Singleton<ServiceLocator>.Instance.GetService<IAscensionService>();
            _crownsService = Singleton<ServiceLocator>.Instance.GetService<ICrownsService>();
            _soundService = Singleton<ServiceLocator>.Instance.GetService<ISoundService>();
            _vfx = Singleton<ServiceLocator>.Instance.GetService<IVFXService>();
            _analyticsService = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
            _textsSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<TextsSettings>();

            var windowService = Singleton<ServiceLocator>.Instance.GetService<IWindowService>();
            windowService.Register(WindowType.Ascension, IsOpened);
            
            IsOpened
                .Subscribe(open =>
                {
                    if (open)
                    {
                        // The hint is set before Open so it is in place when the window shows; the
                        // initial false that ReactiveProperty pushes on subscribe skips it.
                        UpdateTipText();
                    }

                    _viewPresenter.Open(open);
                })
                .AddTo(_viewPresenter);

            _viewPresenter.OnCloseButtonClicked()
                .Subscribe(_ => IsOpened.Value = false)
                .AddTo(_viewPresenter);

            _viewPresenter.OnAscendButtonClicked()
                .Subscribe(_ => TryToAscend())
                .AddTo(_viewPresenter);
            
            // CombineLatest emits once both streams have a value and again on any change of
            // either; the selector does the work itself and returns Unit, and the empty Subscribe
            // keeps it running. When there is no next level the label reads "TBA".
            _crownsService.Crowns
                .CombineLatest(_ascensionService.CustomerTier, (crowns, tier) =>
                {
                    AscensionLevelData nextLevel = _ascensionService.GetNextAscensionData();
                    string costText = nextLevel != null ? CurrencyFormatter.CurrencyToString(nextLevel.CrownsCost) : "TBA";
                    bool canAscend = _ascensionService.CanAscend(crowns);
                    _viewPresenter.SetCost(costText, canAscend);
                    return Unit.Default;
                })
                .Subscribe()
                .AddTo(_viewPresenter);
            
            _ascensionService.CustomerTier
                .Subscribe(_ =>
                {
                    Stamina staminaCurrent = _ascensionService.GetCustomerStamina();
                    Stamina staminaNext = _ascensionService.GetCustomerStamina(1);
                    // With no next tier the next column repeats the current stamina, so both sides
                    // match at the top tier.
                    if (staminaNext == null)
                    {
                        staminaNext = staminaCurrent;
                    }
                    
                    AscensionLevelData nextLevel = _ascensionService.GetNextAscensionData();
                    // Offset 0 gives the level shown as now, offset 1 the one after; either shows
                    // "MAX LEVEL" when no data exists at that offset.
                    string levelNow = nextLevel != null? nextLevel.Level.ToString() : "MAX LEVEL";
                    AscensionLevelData nextNextLevel = _ascensionService.GetNextAscensionData(1);
                    string levelNext = nextNextLevel != null? nextNextLevel.Level.ToString() : "MAX LEVEL";
                    
                    _viewPresenter.SetStamina(staminaCurrent, staminaNext);
                    _viewPresenter.SetLevel(levelNow, levelNext);
                })
                .AddTo(_viewPresenter);
        }

        public ReactiveProperty<bool> IsOpened { get; set; }

        /// <summary>
        /// Returns without effect when there is no next level or the crowns are short; otherwise it
        /// deducts the cost before calling Ascend, e.g. 1200 crowns and a cost of 500 leave 700.
        /// </summary>
        private void TryToAscend()
        {
            AscensionLevelData nextLevel = _ascensionService.GetNextAscensionData();
            if (nextLevel == null) return;
            
            bool canAscend = _ascensionService.CanAscend(_crownsService.Crowns.Value);
            if (!canAscend) return;

            _crownsService.Crowns.Value -= nextLevel.CrownsCost;

            // Reads CustomerTier before Ascend runs, so the tier passed is the one held before
            // ascending.
            _analyticsService.TrackAscension(_ascensionService.CustomerTier.Value);
            _analyticsService.TrackCrownsSink("ascend", "other", nextLevel.CrownsCost);

            _ascensionService.Ascend();
            
            _soundService.PlaySfx(SoundNames.FANFARE);

            if (_vfx != null)
            {
                _vfx.Play(VFX.AscensionConfetti);
            }
            
            ILevelXPService levelXpService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
            // The XP level moves up only when the ascension level equals the current XP level and
            // experience exactly equals the amount needed: level 5, needed 1000, experience 1000
            // and ascension level 5 give level 6 with experience 0.
            if (nextLevel.Level == levelXpService.Level.Value && levelXpService.ExperienceNeeded == levelXpService.Experience.Value)
            {
                levelXpService.Level.Value++;
                levelXpService.Experience.Value = 0;
            }
        }

        private void UpdateTipText()
        {
            // Random.Range with ints excludes its upper bound, so the index runs from 0 to Length
            // minus 1.
            _viewPresenter.SetHint(_textsSettings.AscensionWidgetTips[UnityEngine.Random.Range(0, _textsSettings.AscensionWidgetTips.Length)]);
        }
    }
}
