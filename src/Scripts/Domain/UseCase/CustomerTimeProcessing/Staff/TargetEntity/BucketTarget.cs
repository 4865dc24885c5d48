/*
 * Targets the janitor bucket's staff position, read from the gym service.
 */
using UnityEngine;


namespace AI
{
    public class BucketTarget : TargetPositionBase, ITargetPosition
    {
        public Transform Target => _gymService.JanitorBucket.StaffPos;
    }
}
