/*
 * Forces injury on, or stops forcing it, for the first regular customer held by the visit director
 * service.
 */
using System;
using UnityEngine;
using CustomerBehaviourSystem;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/FirstRegularMaxInjuryChance")]
    public class ActionFirstRegularMaxInjuryChance : QuestAction
    {
        [Tooltip("Sets Injury chance to max if true, returns it to normal if false")]
        [SerializeField]
        bool SetToMax;

        public override void Execute(Quest quest)
        {
            // Indexes RegularCustomers at 0, so at least one regular customer must exist when this
            // runs.
            Singleton<ServiceLocator>.Instance
                .GetService<IVisitDirectorService>()
                .RegularCustomers[0].Injury.ForceInjuryOn = SetToMax;
        }
    }
}
