/*
 * Base for staff characters in the gym. Init stores the contract and builds an EntityContainer
 * from the NavMesh agent, the animator, an exit flag and the subclass's target. It then hands the
 * member to the RunnerService to be driven. ExitGym and SetAnimatorBool act through the pieces
 * Init creates, so they need Init to have run.
 */
using AI;
using UnityEngine;
using UnityEngine.AI;

public abstract class StaffMemberView : MonoBehaviour, IStaffMemberView, IPhysical {

    private ExitGymEntity _exitGym;

    public StaffContract Contract { get; set; }
    public EntityContainer EntityContainer { get; private set; }

    public Vector3 Position {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Quaternion Rotation {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }

    public Transform Transform => transform;

    protected abstract ITargetPosition GetTarget ();

    public void Init (StaffContract contract) {
        Contract = contract;
        var animator = GetComponentInChildren<Animator>();
        _exitGym = new ExitGymEntity();
        // GetTarget is the subclass hook, called here once per Init, so each job supplies its own
        // destination logic.
        EntityContainer = new EntityContainer(this, new CustomerAgent(GetComponent<NavMeshAgent>(), animator), new AnimatorEntity(animator), _exitGym, GetTarget());
        Singleton<ServiceLocator>.Instance.GetService<RunnerService>().RunStaffMember(this);
    }

    public void ExitGym () {
        // Only sets the flag; the shared ExitGymEntity carries it to whatever runs the entity.
        _exitGym.Exit = true;
    }

    protected void SetAnimatorBool (string name, bool value) {
        EntityContainer.GetEntity<IAnimatorEntity>().SetBool(name, value);
    }
}
