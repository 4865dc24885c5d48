/*
 * Reports quest progress to the analytics service with the configured status, the running quest's
 * name and a configured progression label.
 */
using System;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/TrackAnalytics")]
    public class ActionTrackAnalytics : QuestAction
    {
        /// <summary>
        /// Undefined is value zero, so an asset whose status was never set reports Undefined.
        /// </summary>
        public enum Progress
        {
            Undefined,
            Started,
            Completed
        }

        [SerializeField]
        Progress ProgressionStatus;

        [SerializeField]
        string Progression;

        public override void Execute(Quest quest)
        {
            Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>().TrackQuestProgress(ProgressionStatus, quest.Name, Progression);
        }
    }
}
