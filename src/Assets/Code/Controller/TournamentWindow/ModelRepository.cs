/*
 * Builds the view models for the tournament window from the visit, competition and gym services.
 * Regular customer models are rebuilt whenever the count of the service's regular customer
 * collection changes, and the previous batch is disposed first. Competition models are rebuilt on
 * every call, and each is marked unlocked when some gym equipment view has the same equipment
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace TournamentWindow
{
	public class ModelRepository : IModelRepository
	{
		private readonly IVisitDirectorService _visitDirectorService;
		private readonly ICompetitionsService _competitionService;
		private readonly IGymService _gymService;
		/// <summary>
		/// Keeps the last generated batch so the next regeneration can dispose it; it starts empty
		/// so the first call disposes nothing.
		/// </summary>
		private IRegularCustomerModel[] _customerModels = new IRegularCustomerModel[0];

		public ModelRepository()
		{
			_visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
			_competitionService = Singleton<ServiceLocator>.Instance.GetService<ICompetitionsService>();
			_gymService = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
		}

		public IObservable<IRegularCustomerModel[]> OnRegularCustomerModelsChanged()
		{
			// StartWith's argument is evaluated when this method is called, so each subscriber
			// first gets a batch built at that moment and then a fresh one on every count change.
			return _visitDirectorService.RegularCustomers.ObserveCountChanged()
				.Select(_ => GenerateCustomerModels()).StartWith(GenerateCustomerModels());

		}

		private IRegularCustomerModel[] GenerateCustomerModels()
		{
			// Models returned earlier become disposed here, so holders of an old batch must switch
			// to the new one.
			foreach (var model in _customerModels) model.Dispose();
			return _customerModels = _visitDirectorService.RegularCustomers
				.Select(regular => (IRegularCustomerModel)new RegularCustomerModel(regular)).ToArray();
		}

		public CompetitionModel[] GetCompetitionModels()
		{
			var competitions = new List<CompetitionModel>(6);
			foreach (var competition in _competitionService.GetCompetitions())
			{
				var equipment = competition.Equipment;
				// Matching is by equipment name only, so any equipment view with that name counts
				// as unlocked.
				var unlocked = _gymService.AllEquipmentViews.FirstOrDefault(equipmentView => equipmentView.Equipment.Name == equipment.Name) != null;
				competitions.Add(
					new CompetitionModel(competition.Type, competition.Equipment.CompetitionStat,
					competition.CompetitionEnd, equipment.Name, competition.RegularCustomerName, unlocked,competition.Result));
			}
			return competitions.ToArray();
		}
	}
}
