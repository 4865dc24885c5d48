/*
 * A receptionist staff view. It creates one ReceptionTarget on first request as its movement
 * target and sets the animator's Greeting flag when greeting a customer or stopping.
 */
using AI;

public class Receptionist : StaffMemberView {

    private ReceptionTarget _target;

    protected override ITargetPosition GetTarget () {
        if (_target == null) {
            _target = new ReceptionTarget();
        }
        return _target;
    }

    public void GreetCustomer () {
        SetAnimatorBool("Greeting", true);
    }

    public void StopGreet () {
        SetAnimatorBool("Greeting", false);
    }
}
