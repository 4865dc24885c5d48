/*
 * Starts and stops coroutine runners for customers, regular customers and staff, and replays a
 * regular customer's queued commands offline. Live regulars are tracked per customer so
 * StopRegularCustomer can kill their runner; ordinary customers and staff are not tracked.
 * FinishRegularQueue spends a given amount of elapsed time through OfflineRunner: first on any
 * pending injury recovery, then on the command list in order, removing each command once it
 * completes.
 */
using System.Collections.Generic;
using MEC;
using UniRx;


namespace AI
{
    public class RunnerService : IService
    {
        readonly Dictionary<RegularCustomer, Runner> _regularCustomerRunners;

        
        public RunnerService()
        {
            _regularCustomerRunners = new Dictionary<RegularCustomer, Runner>();
        }


        public void RunCustomer(Customer newCustomer)
        {
            // Started directly with Timing.RunCoroutine and not stored, so this service cannot
            // stop it.
            Timing.RunCoroutine(CustomerBehaviours.CustomerFlow(new Runner(newCustomer, newCustomer.EntityContainer, "tag_Customer")));
        }


        public void RunRegularCustomer(RegularCustomer regularCustomer)
        {
            var runner = new Runner(regularCustomer, regularCustomer.EntityContainer, "tag_RegularCustomer_" + regularCustomer.Name);
            runner.Run(RegularCustomerBehaviours.CustomerFlow(runner));
            // Dictionary.Add throws if the same customer is started twice without
            // StopRegularCustomer in between.
            _regularCustomerRunners.Add(regularCustomer, runner);
        }
        
        
        /// <summary>
        /// timePassed is passed by ref, so every ExecuteUntil call draws from one budget. The loop
        /// stops when either the commands or the time run out.
        /// </summary>
        public void FinishRegularQueue(RegularCustomer regularCustomer, double timePassed)
        {
            var runner = new OfflineRunner(regularCustomer, regularCustomer.EntityContainer);

            int handle;
            var injury = regularCustomer.EntityContainer.GetEntity<RegularCustomerInjury>();

            using (runner)
            {
                var customerEquipmentUse = regularCustomer.EntityContainer.GetEntity<CustomerEquipmentUse>();

                if (injury.Injury.Value)
                {
                    handle = runner.Run(RegularCustomerBehaviours.GoToBedAndRecoverInjury(runner));
                    // Time left after recovery goes to the commands. If recovery does not finish,
                    // timePassed is zero and the command loop is skipped.
                    runner.ExecuteUntil(handle, ref timePassed);
                }

                var commands = regularCustomer.Commands;

                while (commands.Count > 0 && timePassed > 0)
                {
                    var commandComplete = false;
                    var currentCommand = commands[0];

                    // A GoTo command is complete once the walk finishes within the remaining time.
                    if (currentCommand.Name == "GoTo")
                    {
                        handle = runner.Run(Behaviours.GoTo(runner, currentCommand.Position, 0.6f));
                        commandComplete = runner.ExecuteUntil(handle, ref timePassed);
                    }
                    else
                    {
                        // Other commands walk to their entity, then run the full use routine only
                        // if the entity accepts this customer. A refusal leaves the command at the
                        // head of the list.
                        var entityView = currentCommand.EntityView;
                        handle = runner.Run(Behaviours.GoTo(runner, entityView.transform.position, 0.6f));
                        runner.ExecuteUntil(handle, ref timePassed);

                        if (entityView.CanBeAddedToRegularQueue(regularCustomer))
                        {
                            // Sets the target that the equipment and furniture routines share
                            // through the container.
                            customerEquipmentUse.Target = entityView;

                            if (entityView is GymEquipmentView)
                            {
                                handle = runner.Run(RegularCustomerBehaviours.FullyUseGymEquipment(runner));
                            }
                            else if (entityView is FurnitureView)
                            {
                                handle = runner.Run(RegularCustomerBehaviours.FullyUseFurniture(runner));
                            }

                            commandComplete = runner.ExecuteUntil(handle, ref timePassed);
                        }
                    }

                    // Unfinished commands stay first in the list, so the next call to
                    // FinishRegularQueue starts with them again.
                    if (commandComplete)
                    {
                        commands.RemoveAt(0);
                    }
                }
            }
        }


        /// <summary>
        /// Unknown customers are ignored. Removing the entry after Kill lets the same customer be
        /// run again.
        /// </summary>
        public void StopRegularCustomer(RegularCustomer regularCustomer)
        {
            if (_regularCustomerRunners.ContainsKey(regularCustomer))
            {
                _regularCustomerRunners[regularCustomer].Kill();
                _regularCustomerRunners.Remove(regularCustomer);
            }
        }

        public void RunStaffMember(StaffMemberView staffMemberView)
        {
            var staffType = staffMemberView.Contract.StaffType;
            var runner = new Runner(staffMemberView, staffMemberView.EntityContainer, "tag_" + staffType);
            runner.Run(RunStaffFlow(runner, staffMemberView));
        }


        /// <summary>
        /// Runs the behaviour for the staff type until it returns, then walks out, waits one frame,
        /// notifies the staff service and destroys the GameObject. A staff type without a case goes
        /// straight to the exit.
        /// </summary>
        IEnumerator<float> RunStaffFlow(Runner runner, StaffMemberView staffMemberView)
        {
            var staffType = staffMemberView.Contract.StaffType;
            switch (staffType)
            {
                case StaffType.Receptionist:
                    yield return runner.WaitFor(runner.Run(ReceptionistBehaviours.GreetCustomers(runner)));
                    break;
                case StaffType.Barista:
                    yield return runner.WaitFor(runner.Run(BaristaBehaviours.BaristaFlow(runner)));
                    break;
                case StaffType.Janitor:
                    yield return runner.WaitFor(runner.Run(JanitorBehaviours.JanitorFlow(runner)));
                    break;
                case StaffType.Masseuse:
                    yield return runner.WaitFor(runner.Run(MasseuseBehaviours.MasseuseFlow(runner)));
                    break;
                case StaffType.PersonalTrainer:
                    yield return runner.WaitFor(runner.Run(PersonalTrainerBehaviours.FollowCustomer(runner)));
                    break;
            }

            yield return runner.WaitFor(runner.Run(Behaviours.ExitGym(runner)));
            yield return Timing.WaitForOneFrame;

            var staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
            staff.StaffMemberAboutToBeDestroyed(staffMemberView);
            UnityEngine.Object.Destroy(staffMemberView.gameObject);
        }
    }
}
