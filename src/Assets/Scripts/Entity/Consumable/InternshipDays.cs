/*
 * Returns the staff hiring modifier for this consumable type, indexed by its current stage in the
 * evolvable tracker.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "InternshipDays", menuName = "Entity/Consumable/InternshipDays")]
public class InternshipDays : Consumable
{
    [SerializeField] 
    float[] StaffHiringModifiers;
    public float GetStaffHiringModifier()
    {
        return StaffHiringModifiers[EvolvableTracker.Stages[EvolvableType]];
    }
}
