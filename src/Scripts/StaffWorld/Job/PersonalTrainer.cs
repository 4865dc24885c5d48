/*
 * A personal trainer staff view that moves toward a FollowTarget. Follow sets which Transform it
 * tracks. It also computes the bonus stat XP from its contract and the training style, and shows
 * that bonus as flying text above itself.
 */
using AI;
using UnityEngine;

public class PersonalTrainer : StaffMemberView {

    private FollowTarget _target;

    protected override ITargetPosition GetTarget () {
        if (_target == null) {
            _target = new FollowTarget();
        }
        return _target;
    }

    /// <summary>
    /// Goes through GetTarget so the FollowTarget exists even if nothing requested it before.
    /// </summary>
    public void Follow (Transform target) {
        ((FollowTarget)GetTarget()).Target = target;
    }

    public int AddAndShowBonusStatXp (StatName stat, int xp) {
        var serviceLocator = Singleton<ServiceLocator>.Instance;
        var settings = serviceLocator.GetService<ISettingsService>().Load<StaffSettings>();
        var style = serviceLocator.GetService<IStaffService>().PersonalTrainerTrainingStyle;
        int styleBonus = style == TrainingStyle.Harsh ? settings.PersonalTrainerBonusHarsh : style == TrainingStyle.Intense ? settings.PersonalTrainerBonusIntense : 0;
        // The percent is the contract value plus the style bonus. With xp 50, Contract.Value 10
        // and a Harsh bonus of 20: 50 × 30 / 100 = 15.
        int bonus = Mathf.RoundToInt(xp * (Contract.Value + styleBonus) / 100f);

        serviceLocator.GetService<IFlyingTextService>().ShowFlyingText(new FlyingTextOptions {
            WorldPos = transform.position,
            Type = FlyingTextType.StrengthXpGain + (int)stat,
            Value = bonus
        });
        return bonus;
    }
}
