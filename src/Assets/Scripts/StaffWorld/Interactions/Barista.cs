/*
 * Creates one BarTarget on the first GetTarget call and reuses it; BaristaSex is read from
 * Contract.Sex only then.
 */
using UnityEngine;
using AI;

public class Barista : StaffMemberView {

    private BarTarget _target;

    protected override ITargetPosition GetTarget() {
        if (_target == null) {
            _target = new BarTarget {
                BaristaSex = Contract.Sex
            };
        }
        return _target;
    }
}
