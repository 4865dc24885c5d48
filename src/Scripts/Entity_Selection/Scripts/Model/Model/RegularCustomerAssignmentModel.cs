/*
 * Wraps a regular customer so an assignment button can show its name and portrait.
 */
using System;
using UniRx;
using UnityEngine;

namespace EntitySelection
{

    public class RegularCustomerAssignmentModel
    {

        private readonly RegularCustomer _regularCustomer;

        public RegularCustomerAssignmentModel(RegularCustomer regularCustomer)
        {
            _regularCustomer = regularCustomer;
        }

        public string Name => _regularCustomer.Name;
        /// <summary>
        /// Each read looks up the photo studio service and calls GetSpriteFor anew; the sprite
        /// arrives through the returned observable.
        /// </summary>
        public IObservable<Sprite> Portrait => Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>().GetSpriteFor(_regularCustomer.State.CharacterVisualData, _regularCustomer.CustomerSex, _regularCustomer.Name);

    }
}
