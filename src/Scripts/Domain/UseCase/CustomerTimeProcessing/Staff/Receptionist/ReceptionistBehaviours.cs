/*
 * Keeps a receptionist at the reception target. It walks there, snaps into place over 0.4 seconds
 * and plays the reception idle animation, then checks once per second until HasTargetMoved reports
 * a change or exit is requested, and repeats.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;


namespace AI
{
    public static class ReceptionistBehaviours
    {
        public static IEnumerator<float> GreetCustomers<T>(IRunner<T> runner)
        {
            var container = runner.Container;

            var physical = container.GetEntity<IPhysical>();
            var targetEntity = container.GetEntity<ReceptionTarget>();
            var animator = container.GetEntity<IAnimatorEntity>();
            var exitGym = container.GetEntity<ExitGymEntity>();

            var target = targetEntity.Target;

            while (!exitGym.Exit)
            {
                // Using is set false before each walk and true only once the receptionist has
                // snapped into place.
                animator.SetBool("Using", false);
                yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, target.position, 0.6f)));
                yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, target, 0.4f)));
                
                animator.SetBool("Using", true);
                animator.SetTrigger("ReceptionIdle");
                yield return runner.WaitFor(runner.Run(animator.WaitForState("PreMachine_Idle")));

                // An exit request during this wait also ends the outer loop without another walk.
                while (!targetEntity.HasTargetMoved(physical.Position, target.position) && !exitGym.Exit)
                {
                    yield return Timing.WaitForSeconds(1f);
                }
            }
        }
    }
}
