using MVC;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace EntitySelection
{
    public partial class StaffSelectionController : IStaffSelectionController, IService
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

        private bool _contractExtensionTotemIsOpened = false;
        private bool[] _confirmButtonsOpened;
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
                this.OpenCloseTraingStyle(false);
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

        private bool _personalStyleTotemIsOpened = false;
        private void OpenCloseTraingStyle(bool open)
        {
            if (open && this._lastSelectedStaffModel.IsDismissed())
            {
                return;
            }

            _personalStyleTotemIsOpened = open;
            this._viewPresenter.OpenCloseTrainingStyle(_personalStyleTotemIsOpened);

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
                this.OpenCloseTraingStyle(false);
            }

        }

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

        private static string TimeLeftToString(double timeLeft)
        {
            return TimeUtil.UsageTimeToString((float)timeLeft);
        }
    }
}
