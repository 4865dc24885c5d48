using AI;

/// <summary>
/// Creates one BucketTarget on the first GetTarget call and returns it on every later call.
/// </summary>
public class Janitor : StaffMemberView {

    private BucketTarget _target;

    protected override ITargetPosition GetTarget () {
        if (_target == null) {
            _target = new BucketTarget();
        }
        return _target;
    }
}
