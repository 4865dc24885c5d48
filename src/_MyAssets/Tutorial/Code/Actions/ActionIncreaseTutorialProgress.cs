/*
 * Advances tutorial progress by one through the service's reactive property, which notifies its
 * subscribers, then logs the new value.
 */
using System;
using Tutorial;
using UnityEngine;
using UniRx;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/TutorialProgressIncrease")]
    public class ActionIncreaseTutorialProgress : QuestAction
    {
        public override void Execute(Quest quest)
        {
            ReactiveProperty<int> progress = Singleton<ServiceLocator>.Instance.GetService<ITutorialProgressService>().Progress;
            progress.Value++;
            Debug.Log("Tutorial Progress: " + progress.Value);
        }
    }
}
