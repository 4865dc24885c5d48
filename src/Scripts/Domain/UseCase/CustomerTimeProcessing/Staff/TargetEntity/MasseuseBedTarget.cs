/*
 * Targets the masseuse bed's staff entry, read from the gym service.
 */
using UnityEngine;


namespace AI
{
    public class MasseuseBedTarget : TargetPositionBase, ITargetPosition
    {
        public Transform Target => _gymService.MasseuseBed.StaffEntry;
    }
}
