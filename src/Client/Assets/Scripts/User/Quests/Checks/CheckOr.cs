/*
 * Combines child checks with logical OR, re-evaluating whenever any child emits a new value.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Operator/Or")]
    class CheckOr : CompositeCheck {
        public override IObservable<bool> OnCheckChanged(string id) {
            var checks = Checks.Select(c => c.OnCheckChanged(id));

            // CombineLatest waits until every child has emitted once, so no result appears before
            // that; afterwards one true child is enough for true.
            return
                Observable.CombineLatest(checks)
                .Select(results => {
                    for(int i = 0; i < results.Count; ++i) {
                        if(results[i])
                            return true;
                    }

                    return false;
                });
        }
    }
}
