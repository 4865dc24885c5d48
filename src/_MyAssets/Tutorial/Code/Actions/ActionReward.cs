/*
 * Gathers reward info from each configured reward, then shows one reward dialog listing them all
 * under the configured message text.
 */
using System;
using DialogBox;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/Reward")]
    public class ActionReward : QuestAction
    {
        [SerializeField]
        string MessageBoxText;

        [SerializeField]
        Reward[] Rewards;

        public override void Execute(Quest quest)
        {
            RewardInfo[] infos = new RewardInfo[Rewards.Length];
            // infos matches Rewards in length and order, so the dialog lists rewards in their
            // configured order.
            for (int i = 0; i < infos.Length; i++)
            {
                infos[i] = Rewards[i].GetRewardInfoAndAward();
            }

            IDialogBoxController dbController = Singleton<ServiceLocator>.Instance.GetService<IDialogBoxController>();
            dbController.ShowRewardDialogBox(MessageBoxText, infos);
        }
    }
}
