/*
 * Sends a personal trainer to the reception check-in point, then follows FollowTarget until exit
 * is requested. After each walk it waits in random 1 to 5 second steps until the target is cleared
 * or has moved at least one unit from where it was when the walk began. With no target it polls
 * every second.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;


namespace AI
{
    public static class PersonalTrainerBehaviours
    {
        public static IEnumerator<float> FollowCustomer<T>(IRunner<T> runner)
        {
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            var exitGym = runner.Container.GetEntity<ExitGymEntity>();

            var receptionPos = gym.Reception.CheckinPos.position;

            var container = runner.Container;
            var followTarget = container.GetEntity<FollowTarget>();

            yield return Timing.WaitForOneFrame;
            yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, receptionPos, 0.6f)));

            while (!exitGym.Exit)
            {
                if (followTarget.Target != null)
                {
                    Vector3 beforeGoToPos = followTarget.Target.position;
                    yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, followTarget.Target.position, 0.6f)));

                    // Comparing the squared distance with 1 equals a distance check of 1. For
                    // example, a 0.8 move keeps waiting because 0.64 < 1.
                    while (followTarget.Target != null &&
                           (beforeGoToPos - followTarget.Target.position).sqrMagnitude < 1 &&
                           !exitGym.Exit)
                    {
                        yield return Timing.WaitForSeconds(Random.Range(1f, 5f));
                    }
                }
                else
                {
                    yield return Timing.WaitForSeconds(1);
                }
            }
        }
    }
}
