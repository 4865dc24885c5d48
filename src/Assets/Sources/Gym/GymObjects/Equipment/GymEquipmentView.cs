using System;
using UnityEngine;
using UniRx;
#if UNITY_EDITOR
using UnityEditor;
#endif //UNITY_EDITOR

public class GymEquipmentView : UsableEntityView, ICollectableView
{
    [Header("References")]
    public GameObject CoinsCollectObject;

    private ISoundService _soundService;
    private IStaffService _staffService;
    private ICoinsService _coins;
    private IConsumableTracker _consumableTracker;

    public GymEquipment GymEquipment
    {
        get { return (GymEquipment) GetComponent<EntityView>().Entity; }
    }

    public ReactiveProperty<int> CoinsToCollect { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        CoinsToCollect = new ReactiveProperty<int>();
        CoinsToCollect.Subscribe(CoinNumChanged).AddTo(this);
    }

    protected override void Start ()
    {
        base.Start();
        _coins = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
        _consumableTracker = Singleton<ServiceLocator>.Instance.GetService<IConsumableTracker>();
        _soundService = Singleton<ServiceLocator>.Instance.GetService<ISoundService>();
        _staffService = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
    }

    public override bool CanBeSelectedForUse(RegularCustomer regular)
    {
        if (regular.Stamina.Value <= 0)
        {
            return false;
        }

        if (regular.Stamina.Type == GymEquipment.Usable.StaminaChange.Type &&
            regular.Stamina.Value + GymEquipment.Usable.StaminaChange.Value >= 0)
        {
            return true;
        }

        return (regular.Stamina.Type > GymEquipment.Usable.StaminaChange.Type);
    }

    public override bool CanBeAddedToRegularQueue(RegularCustomer regular)
    {
        bool result = base.CanBeAddedToRegularQueue(regular);

        if (result == false)
            return false;

        UsableEntityData usable = GymEquipment.Usable;

        if (regular.Stamina.Type < usable.StaminaChange.Type)
            return false;

        return regular.Stamina.Value > 0;
    }


    #region UsableEntityView
    public override void UsedEquipment()
    {
        RegularCustomer customer = _currentCustomer as RegularCustomer;
        if (customer)
        {
            customer.Stats.UsedEquipment(GymEquipment);

            PersonalTrainer trainer = null;
            if (customer == _staffService.GetAssigneeForTrainer() && _consumableTracker.ChosenConsumableType.Value != ConsumableType.InternshipDays)
            {
                trainer = _staffService.GetStaffView<PersonalTrainer>();
            }

            if (GymEquipment.StrengthXpChangeOnUse > 0)
            {
                _flyingTextService.ShowFlyingText(new FlyingTextOptions()
                {
                    WorldPos = SpawnFylingTextPos.transform.position,
                    Type = FlyingTextType.StrengthXpGain,
                    Value = GymEquipment.StrengthXpChangeOnUse
                });

                if (trainer)
                {
                    int adjustedStrength = trainer.AddAndShowBonusStatXp(StatName.Strength, GymEquipment.StrengthXpChangeOnUse);
                    customer.Stats.AddXpTo(StatName.Strength, adjustedStrength);
                }
            }
            if (GymEquipment.SpeedXpChangeOnUse > 0)
            {
                _flyingTextService.ShowFlyingText(new FlyingTextOptions()
                {
                    WorldPos = SpawnFylingTextPos.transform.position,
                    Type = FlyingTextType.SpeedXpGain,
                    Value = GymEquipment.SpeedXpChangeOnUse
                });

                if (trainer)
                {
                    int adjustedSpeed = trainer.AddAndShowBonusStatXp(StatName.Speed, GymEquipment.SpeedXpChangeOnUse);
                    customer.Stats.AddXpTo(StatName.Speed, adjustedSpeed);
                }
            }
            if (GymEquipment.BeautyXpChangeOnUse > 0)
            {
                _flyingTextService.ShowFlyingText(new FlyingTextOptions()
                {
                    WorldPos = SpawnFylingTextPos.transform.position,
                    Type = FlyingTextType.BeautyXpGain,
                    Value = GymEquipment.BeautyXpChangeOnUse
                });

                if (trainer)
                {
                    int adjustedBeauty = trainer.AddAndShowBonusStatXp(StatName.Beauty, GymEquipment.BeautyXpChangeOnUse);
                    customer.Stats.AddXpTo(StatName.Beauty, adjustedBeauty);
                }
            }
            _regularHistory.AddHistoryLog(new UsedGymEquipmentLog {CustomerName = customer.Name, DisplayName = GymEquipment.Name});
        }

        base.UsedEquipment();

        int coinsThisTime = GymEquipment.CoinRewardOnUse;

        Customer cust = _currentCustomer as Customer;
        if (cust && cust.PreferredEquipment != null && cust.PreferredEquipment.EquipmentName == Equipment.Name && !cust.PreferredEquipment.Satisfied)
        {
            coinsThisTime += GymEquipment.CoinRewardOnUse / 2;
        }

        CoinsToCollect.Value += coinsThisTime;
        _analytics.TrackCoinsSource("machineIncome", "other", coinsThisTime);
    }

    #endregion

    #region ICollectableView
    public void Collect()
    {
        if (CoinsToCollect.Value == 0)
            return;

        int collected = _coins.Add(CoinsVerb.Earn, CoinsToCollect.Value, true);
        _soundService.PlaySfx("CoinsCollect");

        _flyingTextService.ShowFlyingText(new FlyingTextOptions()
        {
            WorldPos = SpawnFylingTextPos.transform.position,
            Type = FlyingTextType.Coins,
            Value = collected
        });

        _flyingTextService.ShowFlyingText(new FlyingTextOptions()
        {
            WorldPos = SpawnFylingTextPos.transform.position,
            Type = FlyingTextType.Xp,
            Value = collected
        });

        CoinsToCollect.Value = 0;
        _analytics.TrackXpSource("machineIncome", "other", collected);
        _analytics.TrackCoinsCollect(collected);
    }

    private void CoinNumChanged(int coins)
    {
        CoinsCollectObject.SetActive(coins > 0);
    }
    #endregion
}
