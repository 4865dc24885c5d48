/*
 * Polls the Animator's base layer once per MEC frame until the named state is current. It has no
 * timeout, so it waits forever if that state is never reached.
 */
using MEC;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.AI;

namespace AI
{
    public static class Utilities
    {
        public static IEnumerator<float> WaitForState(Animator animator, string waitForState)
        {
            while (true)
            {
                var currentStateInfo = animator.GetCurrentAnimatorStateInfo(0);
                if (currentStateInfo.IsName(waitForState))
                {
                    break;
                }

                yield return Timing.WaitForOneFrame;
            }
        }
    }
}
