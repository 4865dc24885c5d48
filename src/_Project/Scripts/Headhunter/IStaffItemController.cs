/*
 * Controller for one hireable staff entry. It is set up with hire options, a description and a
 * hired flag, refreshes costs against a long coin amount, and hires for a contract length or
 * dismisses.
 */
using System;
using UnityEngine;

namespace HeadhunterWidget
{
    public interface IStaffItemController
    {
        void OpenOptions(bool shouldOpen);

        /// <summary>
        /// isHired defaults to false unless the caller passes true.
        /// </summary>
        void InitItem(StaffHireOptions staffHireOptions, String description, bool isHired = false);
        void UpdateCostAndFreeContracts(long currentCoins);

        StaffHireOptions GetHireOptions();
        void Hire(ContractLength duration);
        void Dismiss();

        bool IsHired { get; }
        StaffType StaffType { get; }
        /// <summary>
        /// Has both a getter and a setter, so callers can replace the whole cost array.
        /// </summary>
        int[] ContractCosts { get; set; }
    }
}
