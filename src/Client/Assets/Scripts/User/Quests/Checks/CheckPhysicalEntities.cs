/*
 * Compares how many decorations, equipment or furniture pieces the gym holds with Value,
 * re-evaluating whenever the gym's total entity count changes.
 */
using System;
using UniRx;
using UnityEngine;
using System.Linq;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/PhysicalEntities")]
    public class CheckPhysicalEntities : CheckValue<int> {
        public enum Type {
            Decorations, Equipment, Furniture
        }

        public Type PhysicalEntity;

        public override IObservable<bool> OnCheckChanged(string id) {
            System.Func<bool> checkFunc = null;

            var gym = ServiceLocator.Instance.GetService<IGymService>();
            // The chosen lambda reads its collection on each call, so every evaluation counts the
            // current contents.
            switch(PhysicalEntity) {
                case Type.Decorations: 
                    checkFunc = () => Operator.Compare<int>(gym.AllDecorations.Count(), Value);
                    break;
                case Type.Equipment:
                    checkFunc = () => Operator.Compare<int>(gym.AllEquipmentViews.Count(), Value);
                    break;
                case Type.Furniture:
                    checkFunc = () => Operator.Compare<int>(gym.AllFurnitureViews.Count(), Value);
                    break;
            }

            // Any entity count change triggers evaluation, even if the selected kind is
            // unaffected; the StartWith value is computed when OnCheckChanged runs, e.g.
            // Furniture, Bigger, Value 2 with three pieces gives true.
            return
                gym.AllEntities.ObserveCountChanged()
                .Select(_ => checkFunc())
                .StartWith(checkFunc());
        }
    }
}
