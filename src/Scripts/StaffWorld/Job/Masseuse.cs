/*
 * A masseuse staff view. It creates one MasseuseBedTarget on first request as its movement target
 * and sets the animator's Massaging flag to start or stop massaging.
 */
using AI;

public class Masseuse : StaffMemberView {

    private MasseuseBedTarget _target;

    protected override ITargetPosition GetTarget () {
        if (_target == null) {
            _target = new MasseuseBedTarget();
        }
        return _target;
    }

    public void Massage () {
        SetAnimatorBool("Massaging", true);
    }

    public void StopMassage () {
        SetAnimatorBool("Massaging", false);
    }
}
