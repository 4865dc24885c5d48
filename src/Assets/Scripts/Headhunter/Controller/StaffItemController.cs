/*
 * Drives one candidate entry in a staff hiring list. InitItem copies the candidate's options into
 * an object this controller owns, fills the view and wires the portrait stream. Hire builds a
 * StaffContract from those options and the chosen length, hands it to the staff service, then
 * follows that contract's remaining time. Dismiss clears the per-candidate subscriptions and hides
 * the view. Subscriptions made in the constructor to the coin balance and the awarded-contract
 * count last as long as the view. Per-candidate subscriptions sit in _disposables and are cleared
 * on each InitItem or Dismiss.
 */
using System;
using UniRx;
using UnityEngine;

namespace HeadhunterWidget
{
    public class StaffHireOptions
    {
        public IObservable<Sprite> Portrait { get; set; }
        public StaffType Type;
        public CustomerSex Sex;
        public string Name;
        public int StarLevel;
        public int Value;
        public CharacterVisualData CharacterVisualData;
        public int[] ContractCosts;
    }

    public partial class StaffItemController : IStaffItemController
    {
        private readonly IStaffItemViewPresenter _viewPresenter;
        private readonly IStaffService _staff;
        private readonly ICoinsService _coins;
        /// <summary>
        /// Created once and overwritten field by field in InitItem, so GetHireOptions returns this
        /// same instance every time.
        /// </summary>
        private readonly StaffHireOptions _staffHireOptions;

        private bool _isHired;
        /// <summary>
        /// Cleared rather than disposed, so the same container can be reused for each new
        /// candidate.
        /// </summary>
        private CompositeDisposable _disposables;

        public StaffItemController(IStaffItemViewPresenter viewPresenter)
        {
            _viewPresenter = viewPresenter;
            _staffHireOptions = new StaffHireOptions();
            _staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
            // AddTo the view presenter ends this subscription with the view, not with Dismiss or a
            // new InitItem.
            _staff.AwardedContracts.ObserveCountChanged().Subscribe(_ => UpdatePaymentMethods()).AddTo(_viewPresenter);
            _coins = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
            // This can fire before InitItem has set any costs, which is why
            // UpdateContractButtonsCost returns early on null costs.
            _coins.Coins.Subscribe(UpdateContractButtonsCost).AddTo(_viewPresenter);
            _disposables = new CompositeDisposable();
        }

        public bool IsHired { get { return _isHired; } }
        public StaffType StaffType { get { return _staffHireOptions.Type; } }

        /// <summary>
        /// Indexed by (int)ContractLength; Hire and UpdateContractButtonsCost read entries 0 to 2.
        /// </summary>
        public int[] ContractCosts
        {
            get { return _staffHireOptions.ContractCosts; }
            set { _staffHireOptions.ContractCosts = value; }
        }

        public void OpenOptions(bool shouldOpen)
        {
            _viewPresenter.OpenOptions(shouldOpen);
            // Opening the options panel disables the hire button, and closing it enables the
            // button again.
            _viewPresenter.EnableHireButton(!shouldOpen);
        }

        public StaffHireOptions GetHireOptions()
        {
            return _staffHireOptions;
        }

        public void Dismiss()
        {
            _isHired = false;
            // Stops the portrait and timer updates first, so the hidden view receives no further
            // time values.
            _disposables.Clear();
            _viewPresenter.SetActive(false);
            _staff.Dismiss(_staffHireOptions.Type);
        }

        public void Hire(ContractLength duration)
        {
            // Cost is looked up by casting the length to int, so ContractCosts needs an entry for
            // each length. TimeLeft starts at the full duration given by TimeUtil.
            var staffContract = new StaffContract
            {
                StaffType = _staffHireOptions.Type,
                Name = _staffHireOptions.Name,
                Value = _staffHireOptions.Value,
                Sex = _staffHireOptions.Sex,
                ContractLength = duration,
                TimeLeft = new ReactiveProperty<double>
                {
                    Value = TimeUtil.TimeFromContractLength(duration)
                },
                Cost = _staffHireOptions.ContractCosts[(int) duration],
                StarLevel = _staffHireOptions.StarLevel,
                CharacterVisualData = _staffHireOptions.CharacterVisualData
            };

            _isHired = true;
            _staff.Hire(staffContract);
            // GetContractFor is called after _staff.Hire so that the service returns the contract
            // just handed to it.
            SubscribeToTimeLeft();
            _viewPresenter.SetToHired();
        }

        public void InitItem(StaffHireOptions staffHireOptions, string description, bool isHired = false)
        {
            _staffHireOptions.Portrait = staffHireOptions.Portrait;
            _staffHireOptions.Type = staffHireOptions.Type;
            _staffHireOptions.Sex = staffHireOptions.Sex;
            _staffHireOptions.Name = staffHireOptions.Name;
            _staffHireOptions.StarLevel = staffHireOptions.StarLevel;
            _staffHireOptions.Value = staffHireOptions.Value;
            _staffHireOptions.CharacterVisualData = staffHireOptions.CharacterVisualData;
            // The caller's array is shared, not copied.
            _staffHireOptions.ContractCosts = staffHireOptions.ContractCosts;
            _isHired = isHired;

            // Drops the previous candidate's portrait and timer subscriptions before new ones are
            // wired, so a reused item never shows stale data.
            _disposables.Clear();
            _viewPresenter.InitItem(_staffHireOptions.Name, StaffType.ToString(), _staffHireOptions.StarLevel, description, isHired ? "DISMISS" : "HIRE", isHired);
            _viewPresenter.SetActive(true);
            _staffHireOptions.Portrait.Subscribe(_viewPresenter.SetPortrait).AddTo(_disposables);
            // Colours the prices against the balance at init time; later balance changes arrive
            // through the constructor's Coins subscription.
            UpdateCostAndFreeContracts(_coins.Coins.Value);

            if (isHired)
            {
                SubscribeToTimeLeft();
            }
        }

        private void SubscribeToTimeLeft()
        {
            // The float cast is for the view; the subscription lives in _disposables, so it ends
            // on the next InitItem or Dismiss.
            _staff.GetContractFor(StaffType).TimeLeft
                .Subscribe(timeLeft => _viewPresenter.SetRemainingTime((float) timeLeft))
                .AddTo(_disposables);
        }

        public void UpdateCostAndFreeContracts(long currentCoins)
        {
            UpdateContractButtonsCost(currentCoins);
            UpdatePaymentMethods();
        }

        private void UpdatePaymentMethods()
        {
            // The counts are ordered day, week, month, matching the indexes of the cost array.
            var awardedContracts = new[]
            {
                _staff.GetAwardedContracts(ContractLength.Day),
                _staff.GetAwardedContracts(ContractLength.Week),
                _staff.GetAwardedContracts(ContractLength.Month)
            };
            _viewPresenter.SetFreeContracts(awardedContracts);
        }

        private void UpdateContractButtonsCost(long currentCoins)
        {
            // Until InitItem runs, there are no costs to compare against.
            if (_staffHireOptions.ContractCosts == null) return;
            // For example, costs {100, 600, 2000} with 700 coins give {true, true, false}.
            var hasEnoughCoins = new[]
            {
                _staffHireOptions.ContractCosts[0] <= currentCoins,
                _staffHireOptions.ContractCosts[1] <= currentCoins,
                _staffHireOptions.ContractCosts[2] <= currentCoins
            };
            _viewPresenter.SetContractCosts(_staffHireOptions.ContractCosts, hasEnoughCoins);
        }
    }
}
