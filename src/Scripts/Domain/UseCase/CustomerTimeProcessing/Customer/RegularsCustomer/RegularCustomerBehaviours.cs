/*
 * Coroutines that drive a regular customer through the gym in an endless cycle: an equipment phase
 * that runs while stamina is above zero, then a furniture phase. Every step is started with
 * runner.Run and awaited with WaitFor, so the same routines run under the live runner and under
 * OfflineRunner. The routines share state through the runner's container.
 * CustomerEquipmentUse.Target carries the chosen equipment from search to walk to use.
 * RegularCustomerInjury carries the injury flag that sends the customer through the masseuse bed
 * queue after equipment use.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;


namespace AI
{
    public static class RegularCustomerBehaviours
    {
        public static IEnumerator<float> CustomerFlow<T>(IRunner<T> runner)
        {
            // The cycle has no exit of its own, and it empties the used-equipment history before
            // each equipment phase.
            while (true)
            {
                var usageHistory = runner.Container.GetEntity<EquipmentUsageHistory>();
                usageHistory.AlreadyUsed.Clear();

                yield return runner.WaitFor(runner.Run(FindAndUseEquipment(runner)));
                yield return runner.WaitFor(runner.Run(CustomerBehaviours.FindAndUseFurniture(runner)));
            }
        }


        /// <summary>
        /// Loops search, walk and full use while stamina is above zero, and reads stamina only at
        /// the top of the loop. If a search leaves Target null, the routine ends even with stamina
        /// left and the furniture phase follows. If the equipment became unavailable during the
        /// walk, Target is cleared and the search repeats.
        /// </summary>
        static IEnumerator<float> FindAndUseEquipment<T>(IRunner<T> runner)
        {
            var container = runner.Container;
            var customerState = container.GetEntity<ICustomerStateEntity>();
            var customerEquipmentUse = container.GetEntity<CustomerEquipmentUse>();

            while (customerState.Stamina.Value > 0)
            {
                while (customerEquipmentUse.Target == null)
                {
                    yield return runner.WaitFor(runner.Run(CustomerBehaviours.FindFreeGymEquipment(runner, false)));

                    if (customerEquipmentUse.Target != null)
                    {
                        var destination = customerEquipmentUse.Target.transform.position;

                        yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, destination, 2f)));

                        // Equipment can be taken while the customer is walking, so availability is
                        // checked again on arrival.
                        if (!customerEquipmentUse.Target.IsAvailable)
                        {
                            customerEquipmentUse.Target = null;
                        }
                    }
                    else
                    {
                        yield break;
                    }
                }

                yield return runner.WaitFor(runner.Run(FullyUseGymEquipment(runner)));
            }
        }


        /// <summary>
        /// Runs the shared use routine, then may injure the customer. Below AllowInjuryAtLevel no
        /// roll happens. Otherwise ForceInjuryOn makes the chance 1, and RegularInjuryChance
        /// applies when it is off. Example: with a chance of 0.1, a roll of 0.07 injures and a roll
        /// of 0.3 does not.
        /// </summary>
        public static IEnumerator<float> UseGymEquipment<T>(IRunner<T> runner)
        {
            yield return runner.WaitFor(runner.Run(CustomerBehaviours.UseGymEquipment(runner)));

            ILevelXPService levelService = Singleton<ServiceLocator>.Instance.GetService<ILevelXPService>();
            var settings = runner.Container.GetEntity<CustomerSettings>();
            var regularCustomer = runner.Owner as RegularCustomer;
            
            var injury = runner.Container.GetEntity<RegularCustomerInjury>();
            float injuryChance = injury.ForceInjuryOn ? 1f : settings.RegularInjuryChance;

            if (levelService.Level.Value < settings.AllowInjuryAtLevel)
                yield break;
            float roll = Random.Range(0f,1f);

            if(roll < injuryChance) {
                Singleton<ServiceLocator>.Instance.GetService<ISoundService>().PlaySfx("Injury");

                RegularHistory regularHistory = Singleton<ServiceLocator>.Instance.GetService<RegularHistory>();
                // FullyUseGymEquipment checks this flag after unstraddling and then sends the
                // customer to the bed.
                injury.Injury.Value = true;
                regularHistory.AddHistoryLog(new History.InjuryChangeLog() { CustomerName = regularCustomer.Name });
            }
        }

        /// <summary>
        /// Unstraddling runs before the injury check, so an injured customer leaves the equipment
        /// first. The null check covers containers that hold no RegularCustomerInjury.
        /// </summary>
        public static IEnumerator<float> FullyUseGymEquipment<T>(IRunner<T> runner)
        {
            yield return runner.WaitFor(runner.Run(CustomerBehaviours.StraddleEquipment(runner)));
            yield return runner.WaitFor(runner.Run(UseGymEquipment(runner)));
            yield return runner.WaitFor(runner.Run(CustomerBehaviours.UnstraddleEquipment(runner)));

            var injury = runner.Container.GetEntity<RegularCustomerInjury>();
            if (injury != null && injury.Injury.Value)
            {
                yield return runner.WaitFor(runner.Run(GoToBedAndRecoverInjury(runner)));
            }
        }


        /// <summary>
        /// Uses the same straddle, use and unstraddle order for furniture, with no injury roll.
        /// </summary>
        public static IEnumerator<float> FullyUseFurniture<T>(IRunner<T> runner)
        {
            yield return runner.WaitFor(runner.Run(CustomerBehaviours.StraddleEquipment(runner)));
            yield return runner.WaitFor(runner.Run(CustomerBehaviours.UseFurniture(runner)));
            yield return runner.WaitFor(runner.Run(CustomerBehaviours.UnstraddleEquipment(runner)));
        }


        /// <summary>
        /// HealInjury relies on EnqueueForHealing having waited until this customer is first in the
        /// bed's regular queue.
        /// </summary>
        public static IEnumerator<float> GoToBedAndRecoverInjury<T>(IRunner<T> runner)
        {
            yield return runner.WaitFor(runner.Run(EnqueueForHealing(runner)));
            yield return runner.WaitFor(runner.Run(HealInjury(runner)));
        }


        /// <summary>
        /// Starts the injury timer, walks to the bed and joins its queue. A customer who is not
        /// first walks to the RegularQueue entry at index Count - 2, then polls every second until
        /// it is first.
        /// </summary>
        static IEnumerator<float> EnqueueForHealing<T>(IRunner<T> runner)
        {
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            var regularCustomer = runner.Owner as RegularCustomer;

            var container = runner.Container;
            var injury = container.GetEntity<RegularCustomerInjury>();
            injury.InitiateInjuryTimer();

            MasseuseBedView bed = gym.MasseuseBed;
            yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, bed.transform.position, 2f)));

            bed.Enqueue(regularCustomer);

            if (bed.RegularQueue[0] != regularCustomer)
            {
                var lastInjuredRegularPos = bed.RegularQueue[bed.RegularQueue.Count - 2].transform.position;
                yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, lastInjuredRegularPos, Random.Range(1f, 2f))));
            }

            while (bed.RegularQueue[0] != regularCustomer)
            {
                yield return Timing.WaitForSeconds(1f);
            }
        }


        /// <summary>
        /// After walking to the bed entry, snapping to it and reaching MassageBed_Use, recovery
        /// time drops by runner.DeltaTime each frame until it reaches zero or SpeedUp is set. For
        /// example, 3 seconds with 1-second offline ticks ends after three ticks.
        /// </summary>
        static IEnumerator<float> HealInjury<T>(IRunner<T> runner)
        {
            var staffService = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();

            var container = runner.Container;
            var injury = container.GetEntity<RegularCustomerInjury>();
            var physical = container.GetEntity<IPhysical>();
            var animator = container.GetEntity<IAnimatorEntity>();

            yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, gym.MasseuseBed.CustomerEntry.position, 0.6f)));

            float animTime = 0.4f;
            yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, gym.MasseuseBed.CustomerEntry, animTime)));

            animator.SetTrigger("MasseuseBedStraddle");
            animator.SetBool("Using", true);
            yield return runner.WaitFor(runner.Run(animator.WaitForState("MassageBed_Use")));

            Masseuse masseuse = staffService.GetStaffView<Masseuse>();
            if (masseuse)
            {
                masseuse.Massage();
            }

            injury.StartRecovery();

            while (injury.RecoveryTime.Value > 0 && !injury.SpeedUp)
            {
                injury.IncrementRecoveryTime(-runner.DeltaTime);
                yield return Timing.WaitForOneFrame;
            }

            injury.ClearInjury();

            // The masseuse is looked up again after the wait. Unity's bool check is false for a
            // null or destroyed Masseuse, which skips the call.
            masseuse = staffService.GetStaffView<Masseuse>();
            if (masseuse)
            {
                masseuse.StopMassage();
            }

            animator.SetTrigger("FinishUse");
            animator.SetBool("Using", false);
            yield return runner.WaitFor(runner.Run(animator.WaitForState("Idle")));
            animator.ResetModelPositionAfterAnimations(physical);

            // The bed is released only once Idle is reached, and Injury is cleared after Dequeue.
            gym.MasseuseBed.Dequeue();

            injury.Injury.Value = false;
        }



    }
}
