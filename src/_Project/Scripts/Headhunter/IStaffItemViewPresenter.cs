/*
 * View contract for one hireable staff entry in a virtualized scroll list. It raises hire clicks
 * and day, week or month contract clicks, and shows the name, job title, stars, description and
 * portrait. It also toggles the options and the hire button, shows contract costs with whether
 * each is affordable, free contract counts and remaining time, and switches the entry to hired.
 */
using System;
using UnityEngine;

using UniRx;
using ScrollViewVirtualization;

namespace HeadhunterWidget
{
    public interface IStaffItemViewPresenter : MVC.IBaseViewPresenter, ScrollViewVirtualization.IScrollItemViewPresenter
    {
        IObservable<Unit> HireButtonClicked { get; }
        IObservable<Unit> DayButtonClicked { get; }
        IObservable<Unit> WeekButtonClicked { get; }
        IObservable<Unit> MonthButtonClicked { get; }

        void SetActive(bool active);

        void InitItem(String name, String jobTitle, int stars, String description, string hireButtonText, bool setAsHired);
        void SetPortrait(Sprite portrait);
        void OpenOptions(bool shouldOpen);

        void EnableHireButton(bool shouldEnable);
        void SetContractCosts(int[] contractCosts, bool[] enoughCoins);
        void SetFreeContracts(Int32[] freeContractsCount);
        void SetRemainingTime(float timeLeft);
        void SetToHired();
    }
}
