/*
 * Wraps the visit director's regular customers in CustomerModel objects and rebuilds that list
 * whenever the number of regulars changes, announcing each rebuild through OnRegularsChanged.
 * Selecting a wrapped regular hands its underlying RegularCustomer to the entity selection
 * service. Each CustomerModel exposes the regular's name, a portrait stream from the photo studio
 * service and a stream of its injury flag. Dispose stops the rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EntitySelection;
using UniRx;
using UnityEngine;

namespace RegularCustomerSelectionButton
{
    public class RegularCustomerSelectionButtonModel : IModel, IDisposable
    {
        private readonly CompositeDisposable _disposables;
        private readonly Subject<Unit> _onRegularsChangedSubject;
        private readonly IVisitDirectorService _visitDirectorService;
        private readonly IEntitySelectionService _selectionService;

        public RegularCustomerSelectionButtonModel()
        {
            _disposables = new CompositeDisposable();
            _onRegularsChangedSubject = new Subject<Unit>();
            _visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
            _selectionService = Singleton<ServiceLocator>.Instance.GetService<IEntitySelectionService>();

            // Building the list before subscribing means Regulars is never null once construction
            // ends; this first OnNext has no subscribers yet.
            UpdateRegularModels();
            // Only count changes trigger a rebuild; replacing a regular in place keeps the count,
            // so the list is not rebuilt.
            _visitDirectorService.RegularCustomers.ObserveCountChanged().Subscribe(_ => UpdateRegularModels()).AddTo(_disposables);
        }

        public List<ICustomerModel> Regulars { get; private set; }

        public IObservable<Unit> OnRegularsChanged
        {
            // StartWith gives each new subscriber one immediate signal, so a subscriber that
            // arrives late still builds the current slots.
            get { return _onRegularsChangedSubject.StartWith(Unit.Default); }
        }

        public void RegularSelected(ICustomerModel regularModel)
        {
            // Regulars only ever holds CustomerModel instances, so the cast succeeds for models
            // taken from it; any other ICustomerModel throws InvalidCastException.
            var regularCustomer = ((CustomerModel) regularModel).RegularCustomer;
            _selectionService.SelectedRegularCustomer = regularCustomer;
        }

        public void Dispose()
        {
            // Clear disposes the count-change subscription, so no further rebuilds or signals
            // happen after this.
            _disposables.Clear();
        }

        private void UpdateRegularModels()
        {
            // Every rebuild creates fresh wrappers for all regulars; earlier CustomerModel
            // instances are not reused.
            Regulars = _visitDirectorService.RegularCustomers.Select(r => (ICustomerModel) new CustomerModel(r)).ToList();
            _onRegularsChangedSubject.OnNext(Unit.Default);
        }
    }

    public class CustomerModel : ICustomerModel
    {
        private readonly RegularCustomer _regularCustomer;

        public CustomerModel(RegularCustomer regularCustomer)
        {
            _regularCustomer = regularCustomer;
        }

        public string Name => _regularCustomer.Name;

        public IObservable<Sprite> Portrait
        {
            get
            {
                // Each read of Portrait fetches the service and asks for a new stream; nothing is
                // cached here.
                var photoStudioService = Singleton<ServiceLocator>.Instance.GetService<IPhotoStudioService>();
                return photoStudioService.GetSpriteFor(_regularCustomer.State.CharacterVisualData, _regularCustomer.CustomerSex, Name);
            }
        }

        public IObservable<bool> Injured
        {
            get
            {
                var entity = _regularCustomer.EntityContainer.GetEntity<RegularCustomerInjury>();
                // StartWith prepends the current injury value, so a subscriber gets the present
                // state before any later change.
                return entity.Injury.StartWith(entity.Injury.Value);
            }
        }

        public RegularCustomer RegularCustomer => _regularCustomer;
    }
}
