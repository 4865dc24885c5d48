/*
 * Adds the configured number of coins, tagged as a reward, through the located coins service,
 * without opening any dialog.
 */
using System;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/SilentCoinsReward")]
    public class ActionSilentCoinsReward : QuestAction
    {
        [SerializeField]
        int Amount;

        public override void Execute(Quest quest)
        {
            Singleton<ServiceLocator>.Instance.GetService<ICoinsService>().Add(CoinsVerb.Reward, Amount, true);
        }
    }
}
