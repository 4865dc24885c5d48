/*
 * Tracks a regular customer's injury and recovery countdown. RecoveryTime holds the seconds of
 * recovery and IsInRecoveryState marks an active recovery. ClearInjury resets both. Injury and
 * RecoveryTime are serialized with the customer, but the recovery state is not.
 */
using System;
using Newtonsoft.Json;
using UniRx;

public class RegularCustomerInjury : AI.IEntity
{
    private readonly ReactiveProperty<bool> _isInRecoveryState = new ReactiveProperty<bool>();

    public ReactiveProperty<bool> Injury { get; private set; } = new ReactiveProperty<bool>();
    public ReactiveProperty<float> RecoveryTime { get; private set; } = new ReactiveProperty<float>();
    public bool ForceInjuryOn { get; set; }
    public bool SpeedUp { get; set; }

    /// <summary>
    /// Excluded from JSON, so after loading, the state starts false until StartRecovery is called
    /// again.
    /// </summary>
    [JsonIgnore]
    public IObservable<bool> IsInRecoveryState => _isInRecoveryState;

    /// <summary>
    /// Does nothing while time remains, so an ongoing recovery keeps its remaining time. The
    /// duration adds extras when no masseuse is on staff, and when this injury belongs to the
    /// personal trainer's trainee under an Intense or Harsh style. For example, a base of 60, plus
    /// 30 without a masseuse, plus 20 for Harsh gives 110.
    /// </summary>
    public void InitiateInjuryTimer()
    {
        if (RecoveryTime.Value > 0)
        {
            return;
        }

        var settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<CustomerSettings>();
        var staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
        float recoveryTime = settings.RegularInjuryRecoveryBaseDuration;
        if (staff.GetStaffView<Masseuse>() == null)
        {
            recoveryTime += settings.RegularInjuryExtraTimeWithoutMasseuse;
        }

        var trainee = staff.GetAssigneeForTrainer();
        if (trainee != null && trainee.Injury == this)
        {
            if (staff.PersonalTrainerTrainingStyle == TrainingStyle.Intense)
                recoveryTime += settings.RegularInjuryIntenseExtraTime;
            else if (staff.PersonalTrainerTrainingStyle == TrainingStyle.Harsh)
                recoveryTime += settings.RegularInjuryHarshExtraTime;
        }

        RecoveryTime.Value = recoveryTime;
    }

    public void StartRecovery()
    {
        _isInRecoveryState.Value = true;
    }

    /// <summary>
    /// Adds delta as given; the sign is up to the caller.
    /// </summary>
    public void IncrementRecoveryTime(float delta)
    {
        RecoveryTime.Value += delta;
    }

    public void ClearInjury()
    {
        RecoveryTime.Value = 0;
        SpeedUp = false;
        _isInRecoveryState.Value = false;
    }
}
