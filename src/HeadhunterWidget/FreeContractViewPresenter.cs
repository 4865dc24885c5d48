/*
 * Shows the player's free daily, weekly and monthly contract counts. Each count appears as an
 * "x{count}" label, and its badge object is visible only while that count is positive.
 */
using System;
using UnityEngine;
using MVC;
using UnityEngine.UI;

namespace HeadhunterWidget
{
    public class FreeContractViewPresenter : BaseViewPresenter, IFreeContractViewPresenter
    {
        [SerializeField] private GameObject DailyContract;
        [SerializeField] private GameObject WeeklyContract;
        [SerializeField] private GameObject MonthlyContract;
        [SerializeField] private Text DailyContractNumbText;
        [SerializeField] private Text WeeklyContractNumbText;
        [SerializeField] private Text MonthlyContractNumbText;
        public void UpdateAwardedContracts(int day, int week, int month)
        {
            SetContractStats(DailyContract, DailyContractNumbText, day);
            SetContractStats(WeeklyContract, WeeklyContractNumbText, week);
            SetContractStats(MonthlyContract, MonthlyContractNumbText, month);
        }

        private void SetContractStats(GameObject contract, Text countText, int count)
        {
            // A count of zero or less hides the badge, but its label text is still updated.
            contract.SetActive(count > 0);
            countText.text = String.Format("x{0}", count);
        }

    }
}
