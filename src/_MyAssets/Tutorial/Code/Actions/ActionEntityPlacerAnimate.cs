/*
 * Sets the focus service's tutorial target position to the configured vector; the action itself
 * starts no tween or animation.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/EntityPlacerAnimate")]
    public class ActionEntityPlacerAnimate : QuestAction
    {
        [SerializeField]
        Vector3 EndPosition;

        public override void Execute(Quest quest)
        {
            Tutorial.IFocusService service = Singleton<ServiceLocator>.Instance.GetService<Tutorial.IFocusService>();
            service.TutorialTargetPosition = EndPosition;
        }
    }
}
