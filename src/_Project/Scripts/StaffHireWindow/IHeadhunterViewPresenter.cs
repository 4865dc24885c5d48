/*
 * View contracts for the staff hire window. The first shows the free day, week and month contracts
 * awarded. The second opens and closes the main window and a confirmation dialog with its cost
 * text and color, hands out staff items by index, and streams confirm, cancel and close clicks and
 * scroll values.
 */
using System;
using UniRx;
using UnityEngine;

namespace HeadhunterWidget
{
    public interface IFreeContractViewPresenter : MVC.IBaseViewPresenter
    {
        void UpdateAwardedContracts(int day, int week, int month);
    }

    public interface IHeadhunterViewPresenter : MVC.IBaseWindowViewPresenter
    {
        IObservable<Unit> ConfirmOpenButtonClicked { get; }
        IObservable<Unit> CancelOpenButtonClicked { get; }
        IObservable<Unit> CloseActiveItemButtonClicked { get; }

        IStaffItemViewPresenter GetItemAt(int index);

        void OpenMainWindow();
        void CloseMainWindow();

        void OpenConfirmationDialog();
        void HideConfirmDialog();
        void SetConfirmOpenText(int costToOpen);
        void SetConfirmButtonTextColor(bool enoughCoins);
        IObservable<float> OnScroll { get; }
    }
}
