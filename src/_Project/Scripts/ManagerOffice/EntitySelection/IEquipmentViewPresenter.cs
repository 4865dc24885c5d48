/*
 * View for selected equipment. It adds an upgrade click stream and text setters for use time, coin
 * reward and stat, while the stamina text also takes an icon color.
 */
using System;
using UniRx;
using UnityEngine;

namespace EntitySelection
{
    public interface IEquipmentViewPresenter : IPhysicalEntityViewPresenter
    {
        IObservable<Unit> OnUpgradeButtonClicked { get; }

        void SetTimeUse(string text);

        void SetCoinReward(string text);
        void SetStamina(string text, Color iconColor);
        void SetStat(string text);
    }
}
