/*
 * Animator entity that does nothing: each call returns at once, so behaviours can run without a
 * Unity Animator.
 */
using UnityEngine;
using System.Collections.Generic;


namespace AI
{
    public class OfflineAnimator : IAnimatorEntity, IOfflineEntity
    {
        public void ResetModelPositionAfterAnimations(IPhysical physical)
        {
        }

        public void SetBool(string name, bool value)
        {
        }

        public void SetTrigger(string name)
        {
        }

        public IEnumerator<float> WaitForState(string state)
        {
            // Ends immediately, so callers waiting on a state continue without delay.
            yield break;
        }

        public void PassTime(float seconds)
        {
        }
    }
}
