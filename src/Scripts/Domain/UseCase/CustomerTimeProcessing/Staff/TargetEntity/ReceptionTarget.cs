/*
 * Targets the reception's staff position, read from the gym service each access.
 */
using UnityEngine;


namespace AI
{
    public class ReceptionTarget : TargetPositionBase, ITargetPosition
    {
        public Transform Target => _gymService.Reception.StaffPos;
    }
}
