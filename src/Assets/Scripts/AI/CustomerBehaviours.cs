/*
 * Runs a gym customer's visit as a chain of MEC coroutines driven through an IRunner: check in at
 * reception, use gym equipment, then alternate furniture and equipment, then leave and despawn.
 * Each step starts a child coroutine with runner.Run and the parent waits on it with
 * runner.WaitFor, so steps never overlap. All steps share per-customer entities from
 * runner.Container. CustomerEquipmentUse.Target holds the chosen equipment or furniture: the
 * finders set it, the straddle and use steps read it, and UnstraddleEquipment clears it.
 * EquipmentUsageHistory hides already used equipment names from the searches until the flow clears
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using MEC;
using UnityEngine;

namespace AI
{
    public static class CustomerBehaviours
    {
        /// <summary>
        /// The whole visit. The loop after the equipment phase keeps going while each furniture use
        /// ends with Retain set and satisfaction stays above zero. If FindAndUseFurniture gives up
        /// because satisfaction ran out, the same check ends the loop and the customer heads for
        /// the exit.
        /// </summary>
        public static IEnumerator<float> CustomerFlow<T>(IRunner<T> runner) 
        {
            var container = runner.Container;
            var usageHistory = container.GetEntity<EquipmentUsageHistory>();
            var satisfaction = container.GetEntity<CustomerSatisfaction>();
            var furnitureRetention = container.GetEntity<FurnitureRetention>();
            var customerEquipmentUse = container.GetEntity<CustomerEquipmentUse>();
            // The retain streak counts only within this visit, so it starts from zero here.
            furnitureRetention.ConsecutiveRetains = 0;

            // A customer that already has a target skips check-in. A GymEquipment target goes
            // straight to straddling it in FindAndUseEquipment. Any other target skips the
            // equipment phase and is used directly by FindAndUseFurniture, whose search loop does
            // not run while Target is set.
            if (customerEquipmentUse.Target == null)
            {
                yield return runner.WaitFor(runner.Run(EnterGym(runner)));
            }


            // && binds tighter than ||, so this reads as (target set and it is GymEquipment) or no
            // target.
            if (customerEquipmentUse.Target != null && customerEquipmentUse.Target.Equipment is GymEquipment ||
                customerEquipmentUse.Target == null)
            {
                yield return runner.WaitFor(runner.Run(FindAndUseEquipment(runner, true)));
                // Clearing the history after each phase lets the next phase pick equipment or
                // furniture used earlier in the visit.
                usageHistory.AlreadyUsed.Clear();
            }

            while (true)
            {
                yield return runner.WaitFor(runner.Run(FindAndUseFurniture(runner)));
                usageHistory.AlreadyUsed.Clear();
                // Passes firstRun false, so later equipment searches wait and lose satisfaction
                // instead of giving up as soon as stamina is below max.
                if (satisfaction.Satisfaction > 0)
                    yield return runner.WaitFor(runner.Run(FindAndUseEquipment(runner, false)));

                if (!furnitureRetention.Retain || satisfaction.Satisfaction <= 0)
                    break;
            }

            yield return runner.WaitFor(runner.Run(ExitGym(runner)));
        }

        /// <summary>
        /// Keeps choosing and using equipment while stamina is above zero. Stamina changes inside
        /// UseGymEquipment, so a draining machine can end the loop. The inner loop first tries the
        /// unmet preferred equipment, then the general search. It walks to the chosen target and
        /// re-checks it on arrival, because another customer may have claimed it on the way. The
        /// method returns early when no target is found or when satisfaction drops below zero.
        /// </summary>
        private static IEnumerator<float> FindAndUseEquipment<T>(IRunner<T> runner, bool firstRun)
        {
            var container = runner.Container;
            var customerState = container.GetEntity<ICustomerStateEntity>();
            var customerEquipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var satisfaction = container.GetEntity<CustomerSatisfaction>();
            var preferredEquipment = container.GetEntity<PreferredEquipment>();
            while (customerState.Stamina.Value > 0)
            {
                while (customerEquipmentUse.Target == null)
                {
                    // preferredEquipment is null for customers without that entity. Once Satisfied
                    // is set, the preferred search is skipped for good.
                    if (preferredEquipment != null && !preferredEquipment.Satisfied)
                    {
                        yield return runner.WaitFor(runner.Run(GoFindPreferredEquipment(runner, preferredEquipment.EquipmentName)));
                    }

                    // The preferred search may already have set Target. In that case the general
                    // search is not run.
                    if (customerEquipmentUse.Target == null)
                    {
                        yield return runner.WaitFor(runner.Run(FindFreeGymEquipment(runner, firstRun)));
                        if (satisfaction.Satisfaction < 0)
                            yield break;
                    }

                    if (customerEquipmentUse.Target != null)
                    {
                        var destination = customerEquipmentUse.Target.transform.position;
                        yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, destination, 2f)));
                        // Clearing a target taken during the walk makes the inner loop search
                        // again.
                        if (!customerEquipmentUse.Target.IsAvailable)
                            customerEquipmentUse.Target = null;
                    }
                    else
                    {
                        // No target at all ends the equipment phase even if stamina is left, for
                        // example when the first-run search gives up.
                        yield break;
                    }
                }

                // UnstraddleEquipment sets Target to null, so the next pass of the outer loop
                // starts a fresh search.
                yield return runner.WaitFor(runner.Run(StraddleEquipment(runner)));
                yield return runner.WaitFor(runner.Run(UseGymEquipment(runner)));
                yield return runner.WaitFor(runner.Run(UnstraddleEquipment(runner)));
            }
        }

        /// <summary>
        /// Up to 10 rounds, one second apart, to claim a view of the named equipment. If no round
        /// succeeds, Target stays null and the caller falls back to FindFreeGymEquipment. It gives
        /// up at once when using the machine would push stamina below zero: stamina 3 with a change
        /// of -5 gives -2, so it stops.
        /// </summary>
        private static IEnumerator<float> GoFindPreferredEquipment<T>(IRunner<T> runner, string preferredEquipmentName)
        {
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            var equipmentUse = runner.Container.GetEntity<CustomerEquipmentUse>();
            var comicsBubbleEntity = runner.Container.GetEntity<ComicsBubbleEntity>();
            var physical = runner.Container.GetEntity<IPhysical>();
            var customerState = runner.Container.GetEntity<ICustomerStateEntity>();
            // Enumerable.First throws when the settings list has no equipment with this name.
            var gymEquipment = settingsService.GetGymEquipment().First(e => e.Name == preferredEquipmentName);
            if (customerState.Stamina.Value + gymEquipment.Usable.StaminaChange.Value < 0)
                yield break;
            
            for (int tries = 0; tries < 10; tries++)
            {
                comicsBubbleEntity.ComicsBubble.ShowPreferredBubbleEquipment(gymEquipment);
                GymEquipmentView preferredGymEquipmentView = null;
                var allEquipmentViews = gym.AllEquipmentViews;
                // AllEquipmentViews is enumerated through Count and ElementAt, and firstPreferred
                // remembers an index for the fallback below.
                int count = allEquipmentViews.Count();
                int firstPreferred = -1;
                for (int i = 0; i < count; i++)
                {
                    var equipment = allEquipmentViews.ElementAt(i);
                    if (equipment.Equipment.Name == preferredEquipmentName)
                    {
                        // A later available match overwrites an earlier one, so the last available
                        // view with the name wins.
                        if (equipment.IsAvailable)
                            preferredGymEquipmentView = equipment;
                        if (firstPreferred == -1)
                            firstPreferred = i;
                    }
                }

                // When every matching view is busy, the customer still walks to the first one and
                // waits there for it to free up.
                if (preferredGymEquipmentView == null && firstPreferred != -1)
                    preferredGymEquipmentView = allEquipmentViews.ElementAt(firstPreferred);

                if (preferredGymEquipmentView != null)
                {
                    var destination = preferredGymEquipmentView.transform.position;
                    var distance = (physical.Position - destination).magnitude;

                    // Within 3 units the customer does not walk again and only checks
                    // availability.
                    if (distance > 3)
                    {
                        yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, destination, 2.5f)));
                    }
                    
                    if (preferredGymEquipmentView.IsAvailable)
                    {
                        equipmentUse.Target = preferredGymEquipmentView;
                        yield break;
                    }
                }

                yield return Timing.WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Polls until it sets Target or gives up. Stamina types are tried from the customer's max
        /// type down to type 0. Within a type it picks the lowest resulting stamina, then the
        /// shortest use time, then the nearest view. Example: stamina 10 with changes -4 and -8
        /// gives 6 and 2, so the -8 machine is picked. Only for the max type must the result stay
        /// at zero or more.
        /// </summary>
        public static IEnumerator<float> FindFreeGymEquipment<T>(IRunner<T> runner, bool firstRun = false)
        {
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            var container = runner.Container;
            var customerInitialSettings = container.GetEntity<ICustomerInitialSettings>();
            var customerState = container.GetEntity<ICustomerStateEntity>();
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var satisfaction = container.GetEntity<CustomerSatisfaction>();
            var physical = container.GetEntity<IPhysical>();
            var usageHistory = container.GetEntity<EquipmentUsageHistory>();
            var stamina = customerState.Stamina;
            var maxStamina = customerInitialSettings.MaxStamina;
            while (true)
            {
                // This is a deferred LINQ query, so each FirstOrDefault below re-reads current
                // availability and history.
                var notInUseAndNotUsedAlready =
                    gym.AllEquipmentViews.Where(e => e.IsAvailable).Where(e => !usageHistory.AlreadyUsed.Contains(e.Equipment.Name));

                for (int i = (int) maxStamina.Type; i >= 0; i--)
                {
                    var type = (StaminaType) i;
                    var filteredByUsage = notInUseAndNotUsedAlready.Where(e => e.GymEquipment.Usable.StaminaChange.Type == type);
                    if (type == maxStamina.Type)
                        filteredByUsage = filteredByUsage.Where(e =>
                            stamina.Value + e.GymEquipment.Usable.StaminaChange.Value >= 0);

                    var bestMatch = filteredByUsage
                            .OrderBy(e => e.GymEquipment.Usable.StaminaChange.Value + stamina.Value)
                            .ThenBy(e => e.GymEquipment.Usable.UseTime)
                            .ThenBy(e => (e.transform.position - physical.Transform.position).magnitude)
                            .FirstOrDefault();

                    if (bestMatch != null)
                    {
                        equipmentUse.Target = bestMatch;
                        yield break;
                    }
                }

                // On the first run, a customer below max stamina gives up without a target instead
                // of waiting. That ends the equipment phase and moves the customer on to
                // furniture.
                if (firstRun && customerState.Stamina.Value < maxStamina.Value)
                    yield break;

                // Each pass that finds nothing lowers satisfaction. When satisfaction reaches zero
                // the search stops with Target still null.
                if (TickDissatisfaction(runner, satisfaction, true)) 
                    yield break;
                
                // The random pause of 0.5 to 1.25 seconds spreads out the customers' polling.
                yield return Timing.WaitForSeconds(Random.Range(.5f, 1.25f));
            }
        }

        /// <summary>
        /// Reports which kind of shortage occurred and subtracts one runner.DeltaTime from
        /// satisfaction per call. Returns true once satisfaction is zero or below. Without a
        /// satisfaction entity it does nothing and returns false, so callers keep waiting.
        /// </summary>
        private static bool TickDissatisfaction<T>(IRunner<T> runner, CustomerSatisfaction satisfaction, bool noEquipment)
        {
            if (satisfaction == null) return false;
            if (noEquipment)
            {
                satisfaction.UnsatisfiedNoEquipment();
            }
            else
            {
                satisfaction.UnsatisfiedNoFurniture();
            }

            satisfaction.Satisfaction -= runner.DeltaTime;
            return satisfaction.Satisfaction <= 0;
        }

        /// <summary>
        /// Target must be a GymEquipmentView for the cast to succeed. After the countdown it
        /// applies the machine's stamina change through Stamina.Modify with MaxStamina. It marks
        /// the preferred wish met when the names match and records the name in the usage history.
        /// </summary>
        public static IEnumerator<float> UseGymEquipment<T>(IRunner<T> runner)
        {
            var container = runner.Container;
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var customerState = container.GetEntity<ICustomerStateEntity>();
            var customerInitialSettings = container.GetEntity<ICustomerInitialSettings>();
            var preferredEquipment = container.GetEntity<PreferredEquipment>();
            var comicsBubbleEntity = container.GetEntity<ComicsBubbleEntity>();
            equipmentUse.SpeedUp = false;
            var gymEquipment = ((GymEquipmentView) equipmentUse.Target).GymEquipment;
            yield return runner.WaitFor(runner.Run(UseEquipment(runner, gymEquipment.Usable.UseTime)));

            customerState.Stamina.Modify(gymEquipment.Usable.StaminaChange, customerInitialSettings.MaxStamina);
            // Resetting to -1 makes the next UseEquipment load a fresh duration. A leftover
            // positive value would be resumed instead.
            equipmentUse.UsageCountdown.Value = -1;
            equipmentUse.SpeedUp = false;
            if (preferredEquipment !=  null && preferredEquipment.EquipmentName == equipmentUse.Target.Equipment.Name)
            {
                preferredEquipment.Satisfied = true;
                comicsBubbleEntity.ComicsBubble.ShowSatisfaction();
            }

            var usageHistory = container.GetEntity<EquipmentUsageHistory>();
            if (usageHistory != null)
                usageHistory.AlreadyUsed.Add(equipmentUse.Target.Equipment.Name);
        }

        /// <summary>
        /// Claims the target with StartUsing before walking to the entry point, which is chosen
        /// from the customer's current position. It then switches the animator into Using, waits a
        /// frame, snaps onto the entry transform and fires a trigger built from three parts. For
        /// example, trigger "X" with entry point "Left" gives "XStraddleLeft".
        /// </summary>
        public static IEnumerator<float> StraddleEquipment<T>(IRunner<T> runner)
        {
            var container = runner.Container;
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var physical = container.GetEntity<IPhysical>();
            var entryPoint = equipmentUse.Target.GetEntryPoint(physical.Position);
            var customerAnimator = container.GetEntity<IAnimatorEntity>();
            var worldUI = container.GetEntity<WorldUIPositioner>();
            var customer = (ICustomer)runner.Owner;
            var usableEntity = equipmentUse.Target;
            usableEntity.StartUsing(customer);
            equipmentUse.IsUsingEquipment = true;
            worldUI.SetWorldUIOverEntity(usableEntity.GetFlyingTextPoint());
            yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, entryPoint.Transform.position, .6f)));

            customerAnimator.SetBool("Using", true);
            yield return Timing.WaitForOneFrame;
            var animationTrigger = equipmentUse.Target.Equipment.AnimationTrigger;
            var trigger = $"{animationTrigger}Straddle{entryPoint.Name}";
            yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, entryPoint.Transform, .4f)));
            customerAnimator.SetTrigger(trigger);
            equipmentUse.Target.TriggerStraddle();
        }
        
        /// <summary>
        /// Reverses StraddleEquipment. It fires the finish triggers on both animators and waits
        /// until the customer's animator reaches PreMachine_Idle. Only then does it restore the
        /// model position and UI and release the target. Setting Target to null also clears
        /// IsUsingEquipment through its setter.
        /// </summary>
        public static IEnumerator<float> UnstraddleEquipment<T>(IRunner<T> runner)
        {
            var container = runner.Container;
            var customer = (ICustomer)runner.Owner;
            var physical = container.GetEntity<IPhysical>();
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var customerAnimator = container.GetEntity<IAnimatorEntity>();
            var worldUI = container.GetEntity<WorldUIPositioner>();
            customerAnimator.SetTrigger("FinishUse");
            equipmentUse.Target.TriggerFinishUse();
            yield return runner.WaitFor(runner.Run(customerAnimator.WaitForState("PreMachine_Idle")));
            customerAnimator.SetBool("Using", false);
            customerAnimator.ResetModelPositionAfterAnimations(physical);
            yield return Timing.WaitForOneFrame;
            worldUI.ResetWorldUIPosition();
            
            equipmentUse.Target.FinishedUsing();
            equipmentUse.Target = null;
        }
        
        /// <summary>
        /// Counts UsageCountdown down by runner.DeltaTime each frame until it reaches zero or
        /// SpeedUp is set. A countdown that is zero or above on entry is resumed rather than
        /// restarted. The speed-up button turns on once less time is left than TimeLeftToSpeedUp.
        /// With duration 10 and a threshold of 4, that happens after about 6 seconds.
        /// </summary>
        private static IEnumerator<float> UseEquipment<T>(IRunner<T> runner, float duration)
        {
            var container = runner.Container;
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            if (equipmentUse.UsageCountdown.Value < 0)
                equipmentUse.UsageCountdown.Value = duration;
            while (equipmentUse.UsageCountdown.Value > 0 && !equipmentUse.SpeedUp)
            {
                equipmentUse.UsageCountdown.Value -= runner.DeltaTime;
                equipmentUse.IsSpeedUpButtonEnabled.Value = equipmentUse.UsageCountdown.Value < equipmentUse.TimeLeftToSpeedUp;
                yield return Timing.WaitForOneFrame;
            }

            equipmentUse.IsSpeedUpButtonEnabled.Value = false;
            equipmentUse.Target.UsedEquipment();
        }

        /// <summary>
        /// The search loop is skipped when a target is already set, so a resumed customer goes
        /// straight to straddling. Otherwise it finds furniture, walks there and re-checks
        /// availability on arrival.
        /// </summary>
        public static IEnumerator<float> FindAndUseFurniture<T>(IRunner<T> runner)
        {
            var container = runner.Container;
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var satisfaction = container.GetEntity<CustomerSatisfaction>();
            while (equipmentUse.Target == null)
            {
                yield return runner.WaitFor(runner.Run(FindFreeFurniture(runner)));
                // FindFreeFurniture returns without a target only when satisfaction has run out,
                // so this stops before Target is used.
                if (satisfaction != null && satisfaction.Satisfaction <= 0)
                    yield break;
                yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, equipmentUse.Target.transform.position, 2f)));
                if (equipmentUse.Target != null && !equipmentUse.Target.IsAvailable)
                    equipmentUse.Target = null;
            }

            yield return runner.WaitFor(runner.Run(StraddleEquipment(runner)));
            yield return runner.WaitFor(runner.Run(UseFurniture(runner)));
            yield return runner.WaitFor(runner.Run(UnstraddleEquipment(runner)));
        }

        /// <summary>
        /// Polls GetBestFreeFurniture with a random pause of 0.5 to 1.25 seconds. Each empty pass
        /// costs satisfaction.
        /// </summary>
        private static IEnumerator<float> FindFreeFurniture<T>(IRunner<T> runner)
        {
            var container = runner.Container;
            var satisfaction = container.GetEntity<CustomerSatisfaction>();
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            while (true)
            {
                var furniture = GetBestFreeFurniture(container);
                // This uses the view's implicit bool conversion, which for Unity objects is false
                // when null or destroyed.
                if (furniture)
                {
                    equipmentUse.Target = furniture;
                    yield break;
                }

                if (TickDissatisfaction(runner, satisfaction, false)) 
                    yield break;
                
                yield return Timing.WaitForSeconds(Random.Range(.5f, 1.25f));
            }
        }

        /// <summary>
        /// Picks furniture in this order: max stamina type with the preferred flavour, then max
        /// type with any flavour, then one type higher with the preferred flavour, then one type
        /// lower with the preferred flavour. Otherwise it returns null. For a max of Type2 that
        /// means Type2 preferred, Type2 any, Type3 preferred, Type1 preferred. Type5 has no higher
        /// step and Type0 no lower step.
        /// </summary>
        private static FurnitureView GetBestFreeFurniture(EntityContainer container)
        {
            var gym = Singleton<ServiceLocator>.Instance.GetService<Gym>();
            var physical = container.GetEntity<IPhysical>();
            var customerInitialSettings = container.GetEntity<ICustomerInitialSettings>();
            var maxStamina = customerInitialSettings.MaxStamina;

            // Within each tier the largest stamina gain comes first, then the shorter use time,
            // then the nearer furniture by squared distance. The query is deferred, so each
            // FirstOrDefault runs it again.
            var availableFurniture = gym.AllFurnitureViews
                    .Where(f => f.IsAvailable)
                    .OrderByDescending(e => e.Furniture.Usable.StaminaChange.Value)
                    .ThenBy(e => e.Furniture.Usable.UseTime)
                    .ThenBy(e => gym.SquareDistanceBetween(e.transform, physical.Transform));

            var withRightStaminaType = availableFurniture.Where(f => f.Furniture.Usable.StaminaChange.Type == maxStamina.Type);
            var withPreferredType = withRightStaminaType
                .FirstOrDefault(f => f.Furniture.Flavour == customerInitialSettings.PreferedFurniture);
            if (withPreferredType)
            {
                return withPreferredType;
            }

            var withoutPreferredType = withRightStaminaType.FirstOrDefault();
            if (withoutPreferredType)
            {
                return withoutPreferredType;
            }

            if (maxStamina.Type != StaminaType.Type5)
            {
                var oneHigherStaminaType = maxStamina.Type + 1;
                var withPreferredTypeButOneHigherStamina = availableFurniture
                    .Where(f => f.Furniture.Usable.StaminaChange.Type == oneHigherStaminaType)
                    .Where(f => f.Furniture.Flavour == customerInitialSettings.PreferedFurniture)
                    .FirstOrDefault();
                if (withPreferredTypeButOneHigherStamina)
                    return withPreferredTypeButOneHigherStamina;
            }
            
            if (maxStamina.Type != StaminaType.Type0)
            {
                var oneLowerStaminaType = maxStamina.Type - 1;
                var withPreferredTypeButOneLowerStamina = availableFurniture
                    .Where(f => f.Furniture.Usable.StaminaChange.Type == oneLowerStaminaType)
                    .Where(f => f.Furniture.Flavour == customerInitialSettings.PreferedFurniture)
                    .FirstOrDefault();
                if (withPreferredTypeButOneLowerStamina)
                    return withPreferredTypeButOneLowerStamina;
            }

            return null;
        }

        /// <summary>
        /// A hired barista shortens the use time by the contract value unless the InternshipDays
        /// consumable is chosen: 8 seconds with a value of 3 gives 5. The stamina change is scaled
        /// for the preferred flavour. A retention roll then sets FurnitureRetention.Retain, which
        /// decides whether CustomerFlow does another round.
        /// </summary>
        public static IEnumerator<float> UseFurniture<T>(IRunner<T> runner)
        {
            var staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
            var consumableTracker = Singleton<ServiceLocator>.Instance.GetService<IConsumableTracker>();
            var container = runner.Container;
            var customerState = container.GetEntity<ICustomerStateEntity>();
            var customerInitialSettings = container.GetEntity<ICustomerInitialSettings>();
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var furnitureRetention = container.GetEntity<FurnitureRetention>();
            var maxStamina = customerInitialSettings.MaxStamina;
            equipmentUse.SpeedUp = false;
            var furniture = ((FurnitureView) equipmentUse.Target).Furniture;
            var useTime = furniture.Usable.UseTime;
            var contract = staff.GetContractFor(StaffType.Barista);
            if (contract != null && consumableTracker.ChosenConsumableType.Value != ConsumableType.InternshipDays)
            {
                useTime -= contract.Value;
            }

            yield return runner.WaitFor(runner.Run(UseEquipment(runner, useTime)));
            // A new Stamina is built from the furniture's change so that the bonus scaling below
            // acts on it.
            var change = new Stamina(furniture.Usable.StaminaChange);
            if (furniture.Flavour == customerInitialSettings.PreferedFurniture)
            {
                // Example: a change of 5 with a multiplier of 1.5 gives 7.5, which
                // Mathf.RoundToInt makes 8.
                change.Value = Mathf.RoundToInt(change.Value * equipmentUse.PreferredFurnitureBonusMultiplier);
            }
            customerState.Stamina.Modify(change, maxStamina);
            if (furnitureRetention != null)
            {
                float retentionBonus = 0f;
                if (consumableTracker.ChosenConsumableType.Value == ConsumableType.DrinksDiscount)
                {
                    retentionBonus =
                        (consumableTracker.GetChosenConsumable() as DrinksDiscount).GetFurnitureRetentionBonus();
                }
                // Random.Range with int arguments returns 0 to 99. A chance of 30 plus a bonus of
                // 10 therefore retains on rolls 0 to 39, which is 40 percent.
                var retain = furniture.RetentionChance + retentionBonus > Random.Range(0, 100);
                furnitureRetention.Retain = retain;
                if (retain)
                {
                    furnitureRetention.ConsecutiveRetains++;
                    var furnitureView = (FurnitureView) equipmentUse.Target;
                    furnitureView.ShowRetentionIndication();
                    var analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
                    analytics.TrackFurnitureRetention(equipmentUse.Target.Equipment.Name);
                } 
            }
            
            equipmentUse.UsageCountdown.Value = -1;
            equipmentUse.SpeedUp = false;
            var usageHistory = container.GetEntity<EquipmentUsageHistory>();
            if (usageHistory != null)
                usageHistory.AlreadyUsed.Add(equipmentUse.Target.Equipment.Name);
        }

        /// <summary>
        /// Waits frame by frame until the reception has a check-in position, then walks there and
        /// snaps into place. It shows the preferred equipment bubble and lets any receptionist
        /// greet for 1.5 seconds.
        /// </summary>
        public static IEnumerator<float> EnterGym<T>(IRunner<T> runner)
        {
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            var preferredEquipment = runner.Container.GetEntity<PreferredEquipment>();
            var comicsBubbleEntity = runner.Container.GetEntity<ComicsBubbleEntity>();

            Transform checkinTrans = null;
            while (checkinTrans == null)
            {
                checkinTrans = gym.Reception.CheckinPos;
                // A null position yields one frame and retries. Otherwise the GoTo runs and the
                // loop ends because checkinTrans is now set.
                yield return checkinTrans == null ? Timing.WaitForOneFrame : runner.WaitFor(runner.Run(Behaviours.GoTo(runner, checkinTrans.position, 0.6f)));
            }
            yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, checkinTrans, .4f)));

            var receptionist = Singleton<ServiceLocator>.Instance.GetService<IStaffService>().GetStaffView<Receptionist>();
           
            if (preferredEquipment != null)
            {
                var gymEquipment = settingsService.GetGymEquipment().First(e => e.Name == preferredEquipment.EquipmentName);
                comicsBubbleEntity.ComicsBubble.ShowPreferredBubbleEquipment(gymEquipment);
            }

            if (receptionist != null)
            {
                receptionist.GreetCustomer();
            }
            yield return Timing.WaitForSeconds(1.5f);
            if (receptionist != null)
            {
                receptionist.StopGreet();
            }
        }

        /// <summary>
        /// Walks back to the reception check-in position, pauses one second and runs the shared
        /// exit behaviour. It then despawns through the VisitDirector, choosing the
        /// regular-customer path when the owner is a RegularCustomer.
        /// </summary>
        public static IEnumerator<float> ExitGym<T>(IRunner<T> runner)
        {
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            var checkoutPos = gym.Reception.CheckinPos.position;
            yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, checkoutPos, 0.6f)));
            yield return Timing.WaitForSeconds(1f);
            yield return runner.WaitFor(runner.Run(Behaviours.ExitGym(runner)));

            var visitDirector = Singleton<ServiceLocator>.Instance.GetService<VisitDirector>();
            var regularCustomer = runner.Owner as RegularCustomer;
            if (regularCustomer != null)
            {
                visitDirector.DespawnRegular(regularCustomer);
            }
            else
            {
                visitDirector.DespawnCustomer(runner.Owner as Customer);
            }
            
        }
    }

    /// <summary>
    /// A customer's named equipment wish. UseGymEquipment sets Satisfied after a use with a
    /// matching name, which stops further preferred searches.
    /// </summary>
    public class PreferredEquipment : IEntity
    {
        public string EquipmentName;
        public bool Satisfied;

        public PreferredEquipment(string preferredEquipment)
        {
            EquipmentName = preferredEquipment;
        }
    }

    /// <summary>
    /// Adapts a NavMeshAgent to IAgent. The animator is optional.
    /// </summary>
    public class CustomerAgent : IAgent, IEntity
    {
        private readonly UnityEngine.AI.NavMeshAgent _agent;
        private readonly Animator _animator;

        public CustomerAgent(UnityEngine.AI.NavMeshAgent agent, Animator animator)
        {
            _agent = agent;
            _animator = animator;
        }

        public bool HasPath => _agent.hasPath;

        public bool EnabledAgent
        {
            get => _agent.enabled;
            set => _agent.enabled = value;
        }

        public bool SetDestination(Vector3 target)
        {
            return _agent.SetDestination(target);
        }

        public bool IsStopped
        {
            get => _agent.isStopped;
            set
            {
                // Stopping the agent also sets the animator's Walking bool to the opposite value.
                _agent.isStopped = value;
                if (_animator != null)
                    _animator.SetBool("Walking", !value);
            }
        }
    }
}
