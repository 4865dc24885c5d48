/*
 * Staff member view contract with a settable contract and a lowercase gameObject property, the
 * same name MonoBehaviour components already provide.
 */
using AI;
using UnityEngine;
public interface IStaffMemberView
{
    StaffContract Contract { get; set; }
    GameObject gameObject { get; }
}
