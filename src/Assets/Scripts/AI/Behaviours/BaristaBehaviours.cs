/*
 * Runs a barista's idle loop at the bar until the exit flag is set. Each pass walks to the bar
 * target, snaps onto its transform and switches the animator into bar use. It then waits in
 * one-second ticks, sometimes playing a straddle animation, until the target reports that it has
 * moved. Each sub-step runs as a child coroutine through the runner and is awaited before the next
 * begins.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

namespace AI
{
	
	public static class BaristaBehaviours
	{
		public static IEnumerator<float> BaristaFlow<T>(IRunner<T> runner)
		{
			var container = runner.Container;
			var physical = container.GetEntity<IPhysical>();
			var targetEntity = container.GetEntity<BarTarget>();
			var animator = container.GetEntity<IAnimatorEntity>();
			var exitGym = container.GetEntity<ExitGymEntity>();

			Transform target = targetEntity.Target;
			var barView = targetEntity.BarView;

			yield return Timing.WaitForOneFrame;
			barView.SetCustomerSex(targetEntity.BaristaSex);
			
			while (!exitGym.Exit)
			{
				animator.SetBool("Using", false);
				yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, target.position)));
				yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, target)));
				animator.SetBool("Using", true);
				animator.SetTrigger("BarIdle");
				yield return runner.WaitFor(runner.Run(animator.WaitForState("PreMachine_Idle")));
				// This loop ends once the target counts as moved relative to the barista's current
				// position, so the outer loop walks back and snaps onto the new transform.
				while (!targetEntity.HasTargetMoved(physical.Position, target.position) && !exitGym.Exit)
				{
					yield return Timing.WaitForSeconds(1);
					// The roll passes on about 15% of the one-second ticks, since Random.Range(0,
					// 1) must exceed 0.85.
					if (UnityEngine.Random.Range(0f, 1f) > 0.85f & !exitGym.Exit)
					{
						animator.SetTrigger("BarStraddle");
						barView.TriggerStraddle();
						yield return Timing.WaitForOneFrame;
						// The next tick starts only after the animator reaches Bar_Idle, so
						// straddles never overlap.
						yield return runner.WaitFor(runner.Run(animator.WaitForState("Bar_Idle")));
					}
				}
			}
		}
	}
}
