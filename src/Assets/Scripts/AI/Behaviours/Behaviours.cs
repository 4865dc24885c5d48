/*
 * Provides reusable coroutine steps for AI entities, each pulling the components it needs from the
 * runner's container. GoTo walks a navigation agent to a point. ExitGym walks to the gym spawn
 * point by awaiting GoTo. SnapToTransform blends position and rotation onto a transform over a
 * fixed time.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;

namespace AI
{
	public static class Behaviours
	{
		/// <summary>
		/// Finishes when the body is within reachDistance of the destination, when the agent
		/// reports itself stopped, or when the agent has gone without a path for more than 0.25 s.
		/// On every exit the agent is left stopped and disabled.
		/// </summary>
		public static IEnumerator<float> GoTo<T>(IRunner<T> runner, Vector3 destination, float reachDistance = 0.6f)
		{
			var agent = runner.Container.GetEntity<IAgent>();
			var physical = runner.Container.GetEntity<IPhysical>();

			agent.EnabledAgent = true;
			yield return Timing.WaitForOneFrame;
			// The destination is set one frame after the agent is enabled, and the loop starts a
			// frame after that.
			agent.SetDestination(destination);
			agent.IsStopped = false;
			yield return Timing.WaitForOneFrame;
			float waitForPath = 0;
			while (!agent.IsStopped)
			{
				yield return Timing.WaitForOneFrame;
				var distanceToTarget = Vector3.Distance(destination, physical.Position);
				if (distanceToTarget <= reachDistance)
				{
					break;
				}

				if (!agent.HasPath)
				{
					// The counter adds up every pathless frame and is never reset when a path
					// appears, so 0.25 s of pathless frames in total ends the walk.
					waitForPath += Time.deltaTime;
					if (waitForPath > .25f) 
						break;
				}
			}

			agent.IsStopped = true;
			agent.EnabledAgent = false;
			yield return Timing.WaitForOneFrame;
		}

		public static IEnumerator<float> ExitGym<T>(IRunner<T> runner)
		{
			var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();

			var exitPos = gym.SpawnPoint.position;
			yield return runner.WaitFor(runner.Run(GoTo(runner, exitPos)));
		}

		/// <summary>
		/// Interpolates from the pose captured at the start by timer/animTime, advancing by
		/// runner.DeltaTime. With animTime 0.4 and a steady delta of 0.1, the fractions used are 0,
		/// 0.25, 0.5 and 0.75.
		/// </summary>
		public static IEnumerator<float> SnapToTransform<T>(IRunner<T> runner, Transform snapTo, float animTime = .4f)
		{
			var physical = runner.Container.GetEntity<IPhysical>();

			var timer = 0.0f;

			var initialRotation = physical.Rotation;
			var initialPosition = physical.Position;
			
			while (timer < animTime)
			{
				physical.Rotation = Quaternion.Lerp(initialRotation, snapTo.rotation, timer / animTime);
				physical.Position = Vector3.Lerp(initialPosition, snapTo.position, timer / animTime);
				yield return Timing.WaitForOneFrame;
				timer += runner.DeltaTime;
			}

			// The loop never uses a fraction of 1, so these assignments land the body exactly on
			// the target pose.
			physical.Rotation = snapTo.rotation;
			physical.Position = snapTo.position;
		}
	}
}
