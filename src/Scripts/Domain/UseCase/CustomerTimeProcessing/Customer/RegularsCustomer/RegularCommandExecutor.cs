/*
 * Runs a regular customer's command list in a coroutine on its own Runner, taking commands one at
 * a time from the front of the list. Each command is a GoTo or a Use of furniture or gym
 * equipment. When the list stays empty past a configured idle time, the shared AI in RunnerService
 * takes over. Control comes back once a command arrives and the regular is neither using equipment
 * nor injured. EnterGym must come before Start, cancelling the running command restarts the
 * coroutine, and Retire empties the queue so the loop ends with the regular leaving.
 */
using System.Collections.Generic;
using System.Linq;
using AI;
using MEC;
using UnityEngine;

namespace CustomerBehaviourSystem
{
    public class RegularCommandExecutor
    {
        private readonly RegularCustomer _regular;
        private readonly Runner _runner;
        private readonly RunnerService _runnerService;
        private readonly CustomerSettings _settings;
        /// <summary>
        /// Set by EnterGym and cleared when the entrance behaviour starts, so a restart does not
        /// replay it.
        /// </summary>
        private bool _enterGym;
        private bool _retired;
        private bool _aiRunning;

        public RegularCommandExecutor(RegularCustomer regular)
        {
            _regular = regular;
            _runner = new Runner(regular, regular.EntityContainer, "tag_RegularCommands_" + regular.Name);
            _runnerService = Singleton<ServiceLocator>.Instance.GetService<RunnerService>();
            _settings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<CustomerSettings>();
        }

        public CustomerCommand CommandBeingExecuted { get; private set; }

        /// <summary>
        /// Both the cancel path and the hand-back from the AI wait until this is false.
        /// </summary>
        private bool IsBusy => _regular.StateEquipmentUse.IsUsingEquipment || _regular.Injury.Injury.Value;

        public void EnterGym()
        {
            _enterGym = true;
        }

        public void Start()
        {
            if (!_enterGym)
            {
                var playerData = Singleton<ServiceLocator>.Instance.GetService<Cloud.ICloudLoadSaveService>().GetPlayerData();
                // Only when EnterGym was not called does the runner service get the seconds passed
                // since the save, and this happens before the command loop starts.
                _runnerService.FinishRegularQueue(_regular, playerData.SecondsPassedSinceSave);
            }

            _runner.Run(ExecuteCommands());
        }

        public void EnqueueEntityUse(UsableEntityView entityView)
        {
            // A retired regular, or an entity that fails either check, queues nothing. An accepted
            // entity is reserved for this regular before its Use command is added.
            if (_retired || !entityView.CanBeSelectedForUse(_regular) || !entityView.CanBeAddedToRegularQueue(_regular))
            {
                return;
            }

            entityView.Reserve(_regular);
            _regular.Commands.Add(new CustomerCommand { Name = "Use", EntityView = entityView });
        }

        public void ReplaceGoTo(Vector3 destination)
        {
            if (_retired)
            {
                return;
            }

            var last = _regular.Commands.LastOrDefault();
            // A trailing GoTo that is not yet running gets the new target instead of a second
            // GoTo, so repeated moves keep one pending entry. A running GoTo keeps its target, and
            // the new GoTo is queued behind it.
            if (last != null && last.Name == "GoTo" && last != CommandBeingExecuted)
            {
                last.Position = destination;
            }
            else
            {
                _regular.Commands.Add(new CustomerCommand { Name = "GoTo", Position = destination });
            }
        }

        public void CancelCommand(CustomerCommand command)
        {
            bool executing = command == CommandBeingExecuted;
            // The running command can't be cancelled while the regular uses equipment or is
            // injured, and the call then does nothing.
            if (executing && IsBusy)
            {
                return;
            }

            // A reservation is cleared only while it still belongs to this regular.
            if (command.Name == "Use" && command.EntityView != null && command.EntityView.IsReservedFor(_regular))
            {
                command.EntityView.ClearReservation();
            }

            _regular.Commands.Remove(command);

            // Killing the runner stops the coroutine in the middle of the command, so the agent is
            // halted and a fresh ExecuteCommands starts on the remaining list.
            if (executing)
            {
                _runner.Kill();
                CommandBeingExecuted = null;
                Halt();
                _runner.Run(ExecuteCommands());
            }
        }

        public void Retire()
        {
            // The running command is left to finish. ToList takes a snapshot because CancelCommand
            // removes entries from the list.
            foreach (var command in _regular.Commands.Where(c => c != CommandBeingExecuted).ToList())
            {
                CancelCommand(command);
            }

            _retired = true;
        }

        private IEnumerator<float> ExecuteCommands()
        {
            if (_enterGym)
            {
                _enterGym = false;
                yield return _runner.WaitFor(_runner.Run(CustomerBehaviours.EnterGym(_runner)));
            }

            // An injured regular recovers before any command runs.
            if (_regular.Injury.Injury.Value)
            {
                yield return _runner.WaitFor(_runner.Run(RegularCustomerBehaviours.GoToBedAndRecoverInjury(_runner)));
            }

            float idleTime = 0;
            while (!_retired)
            {
                if (_regular.Commands.Count == 0)
                {
                    // idleTime adds up frame times while the list is empty and resets when a
                    // command appears. For example, a 5 s takeover time at 0.02 s frames starts
                    // the AI after about 250 empty frames.
                    idleTime += _runner.DeltaTime;
                    if (!_aiRunning && idleTime >= _settings.RegularAITakeoverTime)
                    {
                        _aiRunning = true;
                        _runnerService.RunRegularCustomer(_regular);
                    }

                    yield return Timing.WaitForOneFrame;
                    continue;
                }

                idleTime = 0;
                if (_aiRunning)
                {
                    // While the AI holds the regular, a queued command waits until the regular is
                    // free, and then the AI is stopped.
                    if (IsBusy)
                    {
                        yield return Timing.WaitForOneFrame;
                        continue;
                    }

                    StopAI();
                }

                CommandBeingExecuted = _regular.Commands[0];
                yield return _runner.WaitFor(_runner.Run(Execute(CommandBeingExecuted)));
                // Removal is by reference, so commands queued while this one ran keep their order.
                _regular.Commands.Remove(CommandBeingExecuted);
                CommandBeingExecuted = null;
            }

            // After retiring, any equipment use or injury is waited out before the AI stops and
            // the regular exits.
            while (IsBusy)
            {
                yield return Timing.WaitForOneFrame;
            }

            StopAI();
            yield return _runner.WaitFor(_runner.Run(CustomerBehaviours.ExitGym(_runner)));
        }

        private IEnumerator<float> Execute(CustomerCommand command)
        {
            if (command.Name == "GoTo")
            {
                yield return _runner.WaitFor(_runner.Run(Behaviours.GoTo(_runner, command.Position, 0.6f)));
                yield break;
            }

            // Reading EntityView may look the entity up by position. If none is found, the Use
            // command ends at once.
            var entityView = command.EntityView;
            var equipmentUse = _regular.StateEquipmentUse;
            if (entityView == null)
            {
                yield break;
            }

            yield return _runner.WaitFor(_runner.Run(Behaviours.GoTo(_runner, entityView.transform.position, 2f)));
            // After arriving, the regular waits while someone else is using the entity, then
            // checks again that it may still use it. If it may not, its own reservation is
            // released and the command ends.
            while (entityView.InUse && equipmentUse.Target != entityView)
            {
                yield return Timing.WaitForOneFrame;
            }

            if (!entityView.CanBeAddedToRegularQueue(_regular))
            {
                if (entityView.IsReservedFor(_regular))
                {
                    entityView.ClearReservation();
                }

                yield break;
            }

            equipmentUse.Target = entityView;
            yield return _runner.WaitFor(_runner.Run(entityView is GymEquipmentView
                ? RegularCustomerBehaviours.FullyUseGymEquipment(_runner)
                : RegularCustomerBehaviours.FullyUseFurniture(_runner)));
        }

        private void StopAI()
        {
            if (!_aiRunning)
            {
                return;
            }

            _aiRunning = false;
            _runnerService.StopRegularCustomer(_regular);
            Halt();
        }

        private void Halt()
        {
            _regular.StateEquipmentUse.Target = null;
            // Halt runs whenever the AI or a running command is cut short, so the regular does not
            // keep its old target or path.
            _regular.EntityContainer.GetEntity<IAgent>().IsStopped = true;
        }
    }
}
