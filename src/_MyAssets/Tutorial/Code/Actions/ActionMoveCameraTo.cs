/*
 * Asks the camera tracking service to focus on the configured world position when the action runs.
 */
using UnityEngine;
using System;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/MoveCameraTo")]
    class ActionMoveCameraTo : QuestAction
    {
        [SerializeField]
        Vector3 TargetPos;

        public override void Execute(Quest quest)
        {
            ICameraTrackingService service = Singleton<ServiceLocator>.Instance.GetService<ICameraTrackingService>();
            service.FocusOn(TargetPos);
        }
    }
}
