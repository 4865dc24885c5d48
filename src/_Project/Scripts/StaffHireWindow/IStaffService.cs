/*
 * Staff service holding hired contracts and awarded contract lengths as reactive collections, plus
 * lists of active and dismissed staff views. It hires, dismisses by staff type, extends contracts,
 * awards contract rewards, and assigns the personal trainer to a regular.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public interface IStaffService : IService
{
    ReactiveCollection<StaffContract> StaffContracts { get; }
    ReactiveCollection<ContractLength> AwardedContracts { get; }
    List<StaffMemberView> StaffMemberViews { get; }
    List<StaffMemberView> DismissedStaffMemberViews { get; }
    
    void ExtendContract(StaffContract contract, ContractLength contractLength);
    void Hire(StaffContract contract);
    void AssignTrainerTo(RegularCustomer customer);
    void AwardContractReward(ContractLength reward);
    /// <summary>
    /// Returns an int for a single contract length.
    /// </summary>
    int GetAwardedContracts(ContractLength length);
    StaffContract GetContractFor(StaffType staffType);
    T GetStaffView<T>() where T : StaffMemberView;
    RegularCustomer GetAssigneeForTrainer();
    void Dismiss(StaffType staffType);
    TrainingStyle PersonalTrainerTrainingStyle { get; set; }
    void StaffMemberAboutToBeDestroyed(StaffMemberView staffMember);
}
