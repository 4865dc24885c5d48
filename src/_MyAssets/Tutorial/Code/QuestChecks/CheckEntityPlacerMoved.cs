/*
 * A quest check that becomes true once the entity placer is more than 0.1 units from where it
 * stood when OnCheckChanged was called.
 */
using System;
using UnityEngine;
using UniRx;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Check/EntityPlacerMoved")]
    class CheckEntityPlacerMoved : QuestCheck
    {
        public override IObservable<bool> OnCheckChanged(string id)
        {
            IEntityPlacerService service = Singleton<ServiceLocator>.Instance.GetService<IEntityPlacerService>();
            var startPos = service.CurrentPosition.Value;
            // 0.01 is a squared distance, so a move of 0.05 gives 0.0025 and does not count.
            return service.CurrentPosition.Select(pos => (pos - startPos).sqrMagnitude > 0.01f);
        }
    }
}
