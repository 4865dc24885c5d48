/*
 * Wraps a Unity Animator for AI behaviours, forwarding bool and trigger parameters, letting a MEC
 * coroutine wait for a named animator state, and moving the model's leftover animation offset onto
 * its physical body.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;


namespace AI
{
    public class AnimatorEntity : IAnimatorEntity
    {
        private Animator _animator;


        public AnimatorEntity(Animator animator)
        {
            _animator = animator;
        }


        public void SetBool(string name, bool value)
        {
            _animator.SetBool(name, value);
        }


        public void SetTrigger(string name)
        {
            _animator.SetTrigger(name);
        }


        public void ResetModelPositionAfterAnimations(IPhysical physical)
        {
            // Saves the model's world position and local rotation, zeroes its local offset, then
            // adds them onto the body while keeping the body's own height.
            var savePosition = _animator.transform.position;
            var saveRotation = _animator.transform.localRotation;
            _animator.transform.localRotation = Quaternion.identity;
            _animator.transform.localPosition = Vector3.zero;

            physical.Rotation = saveRotation * physical.Rotation;
            savePosition.y = physical.Position.y;
            physical.Position = savePosition;
        }


        public IEnumerator<float> WaitForState(string state)
        {
            yield return Timing.WaitUntilDone(Timing.RunCoroutine(Utilities.WaitForState(_animator, state)));
        }
    }
}
