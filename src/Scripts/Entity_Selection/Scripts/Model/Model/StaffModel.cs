/*
 * Wraps a selected staff member's view for the staff panel, reading its contract and forwarding
 * changes to the staff service. Those changes are training style, trainee assignment and contract
 * extension. The constructor looks up the staff and visit director services once, and most members
 * are computed on each read, so they reflect current service state.
 */
using System;
using UniRx;
using UnityEngine;
using System.Linq;

namespace EntitySelection
{
    public class StaffModel
    {

        private readonly IStaffMemberView _staffMemberView;
        private readonly IStaffService _staffService;
        private readonly IVisitDirectorService _visitDirector;

        public StaffModel(IStaffMemberView staffMemberView)
        {
            _staffMemberView = staffMemberView;
            _staffService = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
            _visitDirector = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
        }

        /// <summary>
        /// Upper-cased enum name, e.g. a PersonalTrainer staff type yields "PERSONALTRAINER".
        /// </summary>
        public string Position => _staffMemberView.Contract.StaffType.ToString().ToUpper();
        public StaffContract Contract => _staffMemberView.Contract;
        /// <summary>
        /// Each read asks the photo studio service for a new portrait observable, built from the
        /// contract's visual data, sex and name.
        /// </summary>
        public IObservable<Sprite> Portrait => Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>().GetSpriteFor(_staffMemberView.Contract.CharacterVisualData, _staffMemberView.Contract.Sex, Contract.Name);

        public IObservable<double> TimeLeft => Contract.TimeLeft;

        /// <summary>
        /// Stored on the staff service rather than on this contract, so every StaffModel instance
        /// reads and writes the same style.
        /// </summary>
        public TrainingStyle TrainingStyle
        {
            get => _staffService.PersonalTrainerTrainingStyle;
            set => _staffService.PersonalTrainerTrainingStyle = value;
        }

        /// <summary>
        /// Builds a new array of assignment models from the visit director's current regular
        /// customers on every read.
        /// </summary>
        public RegularCustomerAssignmentModel[] RegularCustomers => _visitDirector.RegularCustomers.Select(regular =>
                                                                        {
                                                                            return new RegularCustomerAssignmentModel(regular);
                                                                        }
                                                                    ).ToArray();
        /// <summary>
        /// Assignment is matched by name: the setter takes the first regular whose Name equals the
        /// value, so duplicate names resolve to the first one. No match passes null to
        /// AssignTrainerTo.
        /// </summary>
        public string PersonalTrainerAssignee
        {
            get
            {
                RegularCustomer assignee = _staffService.GetAssigneeForTrainer();
                return assignee == null ? null : assignee.Name;
            }
            set
            {
                RegularCustomer customer = _visitDirector.RegularCustomers.FirstOrDefault((r) => r.Name == value);
                _staffService.AssignTrainerTo(customer);

            }
        }

        public int GetPriceForExtension(ContractLength contractLength) => Contract.ExtensionCosts[contractLength];

        public void ExtendContract(ContractLength contractLength) => _staffService.ExtendContract(Contract, contractLength);

        /// <summary>
        /// A staff member counts as dismissed once their contract is no longer in the staff
        /// service's StaffContracts.
        /// </summary>
        public bool IsDismissed() => !_staffService.StaffContracts.Contains(_staffMemberView.Contract);

        public GameObject GetStaffGameObject()
        {
            return _staffMemberView.gameObject;
        }
    }
}
