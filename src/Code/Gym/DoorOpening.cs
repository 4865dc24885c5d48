/*
 * Opens and closes a door's animation based on whether any customer or staff member is nearby.
 * Start looks up the services once. If there is no visit director service, the component does
 * nothing afterwards. Each frame, Update asks CheckIfShouldOpen for the wanted state and writes it
 * to the Animator's "Open" bool. It plays a door sound only when that state differs from the
 * previous frame.
 */
using UnityEngine;

public class DoorOpening : MonoBehaviour
{
    private ISoundService _soundService;

    private IVisitDirectorService _visitDirector;

    private IStaffService _staff;

    private Animator _doorAnimation;

    /// <summary>
    /// False when no visit director service was found. Update checks it first, so the other fields
    /// are never read in that case.
    /// </summary>
    private bool _isEnabled;

    /// <summary>
    /// Holds the previous frame's result, so a sound plays on each change and not every frame.
    /// </summary>
    private bool _isDoorOpen;

    private void Start()
    {
        _visitDirector = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
        _isEnabled = _visitDirector != null;
        if (!_isEnabled)
        {
            return;
        }

        _doorAnimation = GetComponent<Animator>();
        _soundService = Singleton<ServiceLocator>.Instance.GetService<ISoundService>();
        _staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
    }

    private void Update()
    {
        if (!_isEnabled)
        {
            return;
        }
        var shouldOpen = CheckIfShouldOpen();
        _doorAnimation.SetBool("Open", shouldOpen);
        // For example, a frame going from false to true plays "DoorOpen" once; later frames that
        // are still true play nothing until the result turns false, which plays "DoorClose".
        if (_isDoorOpen != shouldOpen)
            _soundService.PlaySfx(shouldOpen ? "DoorOpen" : "DoorClose");

        _isDoorOpen = shouldOpen;
    }

    /// <summary>
    /// Checks five lists in turn and returns true at the first view found near the door. It returns
    /// false when every list is empty or nothing is in range.
    /// </summary>
    private bool CheckIfShouldOpen()
    {
        var p = transform.position;
        var regularCustomers = _visitDirector.RegularCustomers;
        for (var i = 0; i < regularCustomers.Count; i++)
        {
            var rlp = regularCustomers[i].transform.localPosition;
            // A squared distance under 4 means a distance under 2 units, without a square root; an
            // offset of (1.5, 0, 1.5) gives 4.5, so it does not count.
            if ((rlp - p).sqrMagnitude < 4f)
                return true;
        }

        var retiredRegularCustomers = _visitDirector.RetiredRegularCustomers;
        for (var i = 0; i < retiredRegularCustomers.Count; i++)
        {
            var rlp = retiredRegularCustomers[i].transform.localPosition;
            if ((rlp - p).sqrMagnitude < 4f)
                return true;
        }

        var customers = _visitDirector.Customers;
        for (var i = 0; i < customers.Count; i++)
        {
            var clp = customers[i].transform.localPosition;
            if ((clp - p).sqrMagnitude < 4f)
                return true;
        }

        var staffList = _staff.StaffMemberViews;
        for (var i = 0; i < staffList.Count; i++)
        {
            var slp = staffList[i].transform.localPosition;
            if ((slp - p).sqrMagnitude < 4f)
                return true;
        }

        var retiredStaff = _staff.DismissedStaffMemberViews;
        for (var i = 0; i < retiredStaff.Count; i++)
        {
            var rlp = retiredStaff[i].transform.localPosition;
            if ((rlp - p).sqrMagnitude < 4f)
                return true;
        }

        return false;
    }
}
