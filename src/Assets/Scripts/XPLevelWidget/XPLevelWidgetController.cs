/*
 * Drives the XP and level widget. The constructor fetches the level-XP and ascension services from
 * the service locator and subscribes to the level, customer tier and experience streams. Each
 * emission pushes formatted text or a bar fill to the view presenter, and AddTo ties every
 * subscription to the presenter's lifetime.
 */
using System;
using UniRx;
using UnityEngine;

namespace XPLevelWidget
{
    public class XPLevelWidgetController : IXPLevelWidgetController
    {
        private readonly ILevelXPService _xpLevel;
        private readonly IAscensionService _ascensionService;
        private readonly IXPLevelWidgetViewPresenter _viewPresenter;

        public XPLevelWidgetController(IXPLevelWidgetViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            _xpLevel = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
            _ascensionService = Singleton<ServiceLocator>.Instance.GetService<IAscensionService>();

            //Update Level & XP right when we get the information

            _xpLevel.Level
                .Subscribe(UpdateMaxLevel)
                .AddTo(_viewPresenter);

            _ascensionService.CustomerTier
                .Subscribe(UpdateMaxLevel)
                .AddTo(_viewPresenter);

            _xpLevel.Experience
                .Subscribe(exp =>
                {
                    _viewPresenter.SetExperience(exp.ToString());
                    // ExperienceNeeded is read at emission time and the division is in float, so
                    // 150 of 600 gives 0.25.
                    var percentageFill = (float)exp / _xpLevel.ExperienceNeeded;
                    _viewPresenter.SetExperienceBarFill(percentageFill);
                }).AddTo(_viewPresenter);
        }

        public void SetPortrait(Sprite sprite)
        {
            _viewPresenter.SetPortrait(sprite);
        }

        /// <summary>
        /// The emitted value is ignored because level and tier changes share this handler. It reads
        /// the current level and the next ascension's level, giving "12/20", or "12/MAX" when there
        /// is no next ascension.
        /// </summary>
        private void UpdateMaxLevel(int _)
        {
            var nextAscensionData = _ascensionService.GetNextAscensionData();
            
            var maxLevel = nextAscensionData != null?  nextAscensionData.Level.ToString() : "MAX";
            _viewPresenter.SetLevel($"{_xpLevel.Level.Value}/{maxLevel}");
        }
    }
}
