/*
 * Wraps one selected entity view, turning its usage countdown into display strings and managing
 * the aura highlight for decorations. The constructor forwards the view's TimeLeft values through
 * OnTimeLeftChanged into a subject. The TimeLeft property puts the entity's full use time in front
 * of that subject, so each subscriber gets a value at once. Dispose ends that subscription and
 * clears aura highlights when the entity is a decoration.
 */
using System;
using UniRx;

namespace EntitySelection
{
    public class EntityModel : IDisposable
    {
        private readonly IEntityView _entityView;
        private readonly IDecorationService _decorationService;
        /// <summary>
        /// Has no initial value of its own; the StartWith in TimeLeft supplies one.
        /// </summary>
        private readonly Subject<string> _timeLeftSubject;

        private readonly CompositeDisposable _disposables;

        public EntityModel(IEntityView entityView)
        {
            _entityView = entityView;
            _decorationService = Singleton<ServiceLocator>.Instance.GetService<IDecorationService>();
            _timeLeftSubject = new Subject<string>();
            _disposables = new CompositeDisposable();

            // Views without a usable part never emit, so TimeLeft yields only its starting value.
            if (entityView.UsableEntityView != null)
            {
                entityView.UsableEntityView.TimeLeft.Subscribe(OnTimeLeftChanged).AddTo(_disposables);
            }
        }

        public PhysicalEntity Entity { get { return _entityView.Entity; } }

        public IObservable<string> TimeLeft
        {
            get
            {
                // Builds a new observable on each access, so the starting string is computed at
                // subscription time.
                return _timeLeftSubject.StartWith(FormatEquipmentUsageTimeString());
            }
        }

        public void Highlight()
        {
            var decoration = _entityView.Entity as Decoration;

            if (decoration == null)
            {
                return;
            }

            // Hides existing auras first so only this decoration's aura stays highlighted.
            _decorationService.HideAuraHighlights();
            _decorationService.HighlightAura(decoration, _entityView.Position, _entityView.Rotation);
        }

        public void Dispose()
        {
            _disposables.Dispose();

            if (_entityView.Entity is Decoration)
            {
                _decorationService.HideAuraHighlights();
            }
        }

        private string FormatEquipmentUsageTimeString()
        {
            var equipment = Entity as Equipment;

            if (equipment != null)
            {
                return TimeUtil.UsageTimeToString(equipment.Usable.UseTime);
            }

            // Non-equipment entities give subscribers a null string.
            return null;
        }

        private void OnTimeLeftChanged(float timeLeft)
        {
            string timeString;
            // A negative value is shown as the full use time. For example, -1 shows UseTime, while
            // 12.5 is formatted directly.
            if (timeLeft < 0)
            {
                timeString = FormatEquipmentUsageTimeString();
            }
            else
            {
                timeString = TimeUtil.UsageTimeToString(timeLeft);
            }

            _timeLeftSubject.OnNext(timeString);
        }
    }
}
