/*
 * View for a selected staff member, with three panels for contract extension, training style and
 * regular assignment. Each panel has an open or close call and a stream for its open button.
 * Contract extension has separate streams for a length button click and for a completed extension,
 * both carrying a ContractLength. A confirm button is opened or closed per length.
 */
using System;
using UniRx;
using UnityEngine;

namespace EntitySelection
{
    public interface IStaffViewPresenter : IEntityViewPresenter
    {
        void ShowTotem();

        void SetStaffPosition(string text);
        void SetPortrait(Sprite sprite);
        void SetStars(int stars);
        void SetTimeLeft(string text);

        void OpenCloseContractExtensionPanel(bool open);
        IObservable<ContractLength> OnContractExtensionButtonClicked();
        IObservable<Unit> OnContractExtensionOpenButtonClicked();

        void OpenCloseContractConfirmButton(ContractLength contractLength, bool open);
        IObservable<ContractLength> OnContractExtended();

        /// <summary>
        /// Price text is set per contract length, together with a bool that marks it red.
        /// </summary>
        void SetExtensionPrice(ContractLength contractLength, string price, bool isRed);


        void ShowPersonalTrainerInfo(bool show);

        void OpenCloseTrainingStyle(bool open);
        IObservable<Unit> OnTrainingStyleOpenButtonClicked();
        void SetTrainingStyle(TrainingStyle style);
        IObservable<TrainingStyle> OnTrainingStyleSelected();

        void OpenCloseAssignment(bool open);
        IObservable<Unit> OnAssignmentOpenButtonClicked();
        /// <summary>
        /// The clear call and the instantiate call below let the assignment list be rebuilt, one
        /// regular button presenter per instantiate call.
        /// </summary>
        void ClearRegularButtonViewPresenters();
        IRegularButtonViewPresenter InstantiateRegularButtonViewPresenter();
    }
}
