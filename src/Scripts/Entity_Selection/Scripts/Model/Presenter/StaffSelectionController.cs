/*
 * Presents the selected staff member. Select rebinds all of the view's UI events to the given
 * model and fills in name, position, stars, portrait, remaining time and extension prices. Three
 * panels, contract extension, training style and trainee assignment, are kept mutually exclusive
 * through their open flags. Every subscription goes into _disposables, which each Select clears,
 * so handlers from the previous model stop firing. The constructor calls Select(null), so the
 * panel starts hidden.
 */
using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace EntitySelection
{
    public class StaffSelectionController : IStaffSelectionController, IService
    {
        private readonly IStaffViewPresenter _viewPresenter;

        private readonly CompositeDisposable _disposables;

        private StaffModel _lastSelectedStaffModel = null;

        private readonly ICoinsService _coins;

        public StaffSelectionController(IStaffViewPresenter viewPresenter)
        {
            _coins = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();

            _viewPresenter = viewPresenter;
            this._viewPresenter.ShowTotem();

            _disposables = new CompositeDisposable();

            Select(null);
        }

        public void Select(StaffModel staffModel)
        {
            // Clear rather than Dispose, so the same set can collect the new model's
            // subscriptions.
            _disposables.Clear();
            // One flag per ContractLength value, indexed by casting the enum; this code assumes
            // exactly three values, 0 to 2.
            _confirmButtonsOpened = new bool[3];
            _lastSelectedStaffModel = staffModel;
            _viewPresenter.Show(staffModel != null);
            if (staffModel == null)
            {
                return;
            }

            // Resets all panels to closed; the dismissal check only applies when opening, so
            // closing is allowed for any staff member.
            OpenCloseContractExtension(false);
            OpenCloseTrainingStyle(false);
            OpenCloseAssignment(false);

            var contract = staffModel.Contract;
            bool isPersonalTrainer = contract.StaffType == StaffType.PersonalTrainer;
            _viewPresenter.SetName(contract.Name);
            _viewPresenter.SetStaffPosition(staffModel.Position);
            _viewPresenter.SetStars(contract.StarLevel);
            _viewPresenter.ShowPersonalTrainerInfo(isPersonalTrainer);
            _viewPresenter.SetTrainingStyle(staffModel.TrainingStyle);
            staffModel.Portrait.Subscribe(_viewPresenter.SetPortrait).AddTo(_disposables);
            staffModel.TimeLeft.Subscribe(timeLeft => _viewPresenter.SetTimeLeft(TimeLeftToString(timeLeft))).AddTo(_disposables);
            // Prices are refreshed whenever the coin balance changes, so each price's
            // affordability flag stays current.
            _coins.Coins.Subscribe(_ => UpdateContractExtensionsPrices()).AddTo(_disposables);

            _viewPresenter.OnContractExtensionOpenButtonClicked()
                .Subscribe(_ => OpenCloseContractExtension(!_contractExtensionTotemIsOpened))
                .AddTo(_disposables);

            _viewPresenter.OnContractExtensionButtonClicked()
                .Subscribe(extension =>
                {
                    int index = (int)extension;
                    // Each extension button toggles its own confirm button, e.g. two clicks on
                    // index 1 open and then close that confirm button.
                    _confirmButtonsOpened[index] = !_confirmButtonsOpened[index];
                    _viewPresenter.OpenCloseContractConfirmButton(extension, _confirmButtonsOpened[index]);
                })
                .AddTo(_disposables);

            _viewPresenter.OnContractExtended()
                .Subscribe(extension =>
                {
                    // The price is charged through the purchase service's pre-step; only its
                    // callback extends the contract of the model captured here and closes the
                    // extension panel.
                    Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>().PurchasePreStep(staffModel.GetPriceForExtension(extension), 0, () =>
                    {
                        staffModel.ExtendContract(extension);
                        OpenCloseContractExtension(false);
                    }, "staffSelection");
                })
                .AddTo(_disposables);

            // Staff who are not personal trainers stop here, so the training style and assignment
            // handlers are never bound for them.
            if (!isPersonalTrainer)
            {
                return;
            }

            _viewPresenter.OnTrainingStyleOpenButtonClicked()
                .Subscribe(_ => OpenCloseTrainingStyle(!_trainingStyleTotemIsOpened))
                .AddTo(_disposables);

            _viewPresenter.OnTrainingStyleSelected()
                .Subscribe(style =>
                {
                    staffModel.TrainingStyle = style;
                    _viewPresenter.SetTrainingStyle(style);
                })
                .AddTo(_disposables);

            _viewPresenter.OnAssignmentOpenButtonClicked()
                .Subscribe(_ => OpenCloseAssignment(!_assignmentTotemIsOpened))
                .AddTo(_disposables);

            // Buttons are rebuilt for each selection. The shared regularButtons list is captured
            // by each handler, so choosing one button deselects all the others.
            _viewPresenter.ClearRegularButtonViewPresenters();
            var regularButtons = new System.Collections.Generic.List<IRegularButtonViewPresenter>();
            foreach (var regular in staffModel.RegularCustomers)
            {
                var regularButton = _viewPresenter.InstantiateRegularButtonViewPresenter();
                regularButtons.Add(regularButton);
                regularButton.SetName(regular.Name);
                // Preselects the button whose name matches the current trainee, read once from the
                // staff service for each regular.
                regularButton.SetSelected(regular.Name == staffModel.PersonalTrainerAssignee);
                regular.Portrait.Subscribe(regularButton.SetPortrait).AddTo(_disposables);
                regularButton.OnSelected()
                    .Subscribe(_ =>
                    {
                        staffModel.PersonalTrainerAssignee = regular.Name;
                        regularButtons.ForEach(button => button.SetSelected(button == regularButton));
                    })
                    .AddTo(_disposables);
            }
        }

        private bool _contractExtensionTotemIsOpened = false;
        private bool[] _confirmButtonsOpened;
        /// <summary>
        /// Refuses to open for dismissed staff; opening closes the other two panels, and closing
        /// resets all three confirm buttons and their flags.
        /// </summary>
        private void OpenCloseContractExtension(bool open)
        {

            if (open && this._lastSelectedStaffModel.IsDismissed())
            {
                return;
            }

            _contractExtensionTotemIsOpened = open;
            this._viewPresenter.OpenCloseContractExtensionPanel(_contractExtensionTotemIsOpened);
            if (open)
            {
                this.OpenCloseTrainingStyle(false);
                this.OpenCloseAssignment(false);
            }
            else
            {
                int confirmButtons = 3;
                for (int i = 0; i < confirmButtons; i++)
                {
                    ContractLength extension = (ContractLength)i;
                    _confirmButtonsOpened[i] = false;
                    this._viewPresenter.OpenCloseContractConfirmButton(extension, false);

                }
            }
        }

        private bool _trainingStyleTotemIsOpened = false;
        private void OpenCloseTrainingStyle(bool open)
        {
            if (open && this._lastSelectedStaffModel.IsDismissed())
            {
                return;
            }

            _trainingStyleTotemIsOpened = open;
            this._viewPresenter.OpenCloseTrainingStyle(_trainingStyleTotemIsOpened);

            if (open)
            {
                this.OpenCloseContractExtension(false);
                this.OpenCloseAssignment(false);
            }
        }

        private bool _assignmentTotemIsOpened = false;
        private void OpenCloseAssignment(bool open)
        {
            if (open && this._lastSelectedStaffModel.IsDismissed())
            {
                return;
            }

            _assignmentTotemIsOpened = open;
            this._viewPresenter.OpenCloseAssignment(open);

            if (open)
            {
                this.OpenCloseContractExtension(false);
                this.OpenCloseTrainingStyle(false);
            }

        }

        /// <summary>
        /// For lengths 0 to 2, formats each price and flags it when it exceeds the coin balance,
        /// e.g. a price of 500 with 300 coins is flagged.
        /// </summary>
        private void UpdateContractExtensionsPrices()
        {
            int length = 3;
            for (int i = 0; i < length; i++)
            {
                ContractLength extension = (ContractLength)i;
                int price = this._lastSelectedStaffModel.GetPriceForExtension(extension);
                string priceText = CurrencyFormatter.CurrencyToString(price, 1);

                this._viewPresenter.SetExtensionPrice(extension, priceText, price > _coins.Coins.Value);

            }
        }

        /// <summary>
        /// Narrows the double to float for TimeUtil.UsageTimeToString.
        /// </summary>
        private static string TimeLeftToString(double timeLeft)
        {
            return TimeUtil.UsageTimeToString((float)timeLeft);
        }
    }
}
