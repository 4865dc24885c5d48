/*
 * Runs another quest action after a delay in seconds, using a DOTween sequence that waits and then
 * calls it.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/DelayAction")]
    class ActionDelayAction : QuestAction
    {
        [SerializeField]
        QuestAction QuestToDelay;

        [SerializeField]
        float Delay = 1;

        public override void Execute(Quest quest)
        {
            Sequence sequence = DOTween.Sequence();
            // SetUpdate(true) makes the sequence ignore time scale, so the delay still elapses
            // while the game is paused.
            sequence.AppendInterval(Delay).SetUpdate(true);
            sequence.AppendCallback(() => QuestToDelay.Execute(quest));
            sequence.Play();
        }
    }
}
