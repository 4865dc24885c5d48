/*
 * Keeps the masseuse at the massage bed target until exit is requested, checking every frame and
 * walking back whenever HasTargetMoved reports a change. reachedPlace makes the snap and idle
 * animation run once per arrival. After exit, the finish trigger plays and the model position is
 * reset.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;


namespace AI
{
    public static class MasseuseBehaviours
    {
        public static IEnumerator<float> MasseuseFlow<T>(IRunner<T> runner)
        {
            var container = runner.Container;

            var physical = container.GetEntity<IPhysical>();
            var targetEntity = container.GetEntity<MasseuseBedTarget>();
            var animator = container.GetEntity<IAnimatorEntity>();
            var exitGym = container.GetEntity<ExitGymEntity>();

            var reachedPlace = false;
            while (!exitGym.Exit)
            {
                yield return Timing.WaitForOneFrame;

                // Frames with zero delta time are skipped, so nothing is checked or moved while
                // the runner's time is not advancing.
                if (Mathf.Approximately(runner.DeltaTime, 0))
                {
                    continue;
                }

                // Target is read every frame, unlike in the janitor and receptionist routines, so
                // a replaced Transform is picked up.
                var target = targetEntity.Target;

                if (targetEntity.HasTargetMoved(physical.Position, target.position))
                {
                    animator.ResetModelPositionAfterAnimations(physical);
                    reachedPlace = false;
                    animator.SetBool("Using", false);
                    yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, target.position, 0.6f)));
                }

                if (!reachedPlace)
                {
                    reachedPlace = true;

                    yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, target, 0.4f)));

                    animator.SetBool("Using", true);
                    animator.SetTrigger("MasseuseIdle");
                    yield return runner.WaitFor(runner.Run(animator.WaitForState("PreMachine_Idle")));
                    yield return Timing.WaitForSeconds(1f);
                }
            }

            animator.SetTrigger("FinishUse");
            yield return runner.WaitFor(runner.Run(animator.WaitForState("Masseuse_Idle")));
            animator.ResetModelPositionAfterAnimations(physical);
            yield return Timing.WaitForOneFrame;
        }
    }
}
