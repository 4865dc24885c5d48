/*
 * Per-customer state for the equipment or furniture being approached or used: the target, a
 * reactive use countdown where -1 means no use is in progress, the speed-up flag and button, and
 * thresholds taken from CustomerSettings.
 */
using UnityEngine;
using UniRx;

namespace AI
{
    public class CustomerEquipmentUse : IEntity
    {
        public bool SpeedUp;
        private UsableEntityView _target;

        private readonly CustomerSettings _settings;
        
        public CustomerEquipmentUse(CustomerSettings settings)
        {
            _settings = settings;
            UsageCountdown = new ReactiveProperty<float>(-1);
            Target = null;
            SpeedUp = false;
        }

        public ReactiveProperty<float> UsageCountdown { get; private set; }
        public float TimeLeftToSpeedUp
        {
            get
            {
                // The target's stamina type indexes the settings array, so Target must be set.
                // Type2, for example, reads element 2.
                var index = (int) Target.Equipment.Usable.StaminaChange.Type;
                return _settings.TimeLeftToSpeedUp[index];
            }
        }

        public float PreferredFurnitureBonusMultiplier => _settings.PreferedFurnitureBonusMultiplier;
        
        public UsableEntityView Target 
        { 
            get => _target;
            set
            {
                _target = value;
                if (_target == null)
                    IsUsingEquipment = false;
            }
        }
        public bool IsUsingEquipment { get; set; }

        public ReactiveProperty<bool> IsSpeedUpButtonEnabled { get; set; }
    }
}
