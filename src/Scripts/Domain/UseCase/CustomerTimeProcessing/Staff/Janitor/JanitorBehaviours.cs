/*
 * Keeps a janitor working at the bucket target. It walks there, snaps into place and plays the
 * straddle animation, then checks once per second until HasTargetMoved reports a change or exit is
 * requested. Finally it finishes the animation and repeats. The target Transform is read once, but
 * its position is read fresh on each pass.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;


namespace AI
{
    public static class JanitorBehaviours
    {
        public static IEnumerator<float> JanitorFlow<T> (IRunner<T> runner)
        {
            var container = runner.Container;

            var physical = container.GetEntity<IPhysical>();
            var targetEntity = container.GetEntity<BucketTarget>();
            var animator = container.GetEntity<IAnimatorEntity>();
            var exitGym = container.GetEntity<ExitGymEntity>();

            var target = targetEntity.Target;
            animator.SetBool("Using", false);

            while (!exitGym.Exit)
            {
                yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, target.position, 0.6f)));
                yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, target, 0.4f)));

                animator.SetBool("Using", true);
                animator.SetTrigger("JanitorStraddle");
                // Each animator wait must reach the named state, or the coroutine stays here.
                yield return runner.WaitFor(runner.Run(animator.WaitForState("PreMachine_Idle")));

                while (!targetEntity.HasTargetMoved(physical.Position, target.position) && !exitGym.Exit)
                {
                    yield return Timing.WaitForSeconds(1f);
                }

                animator.SetBool("Using", false);
                animator.SetTrigger("FinishUse");
                yield return runner.WaitFor(runner.Run(animator.WaitForState("Walking")));
                animator.ResetModelPositionAfterAnimations(physical);
            }
        }
    }
}
