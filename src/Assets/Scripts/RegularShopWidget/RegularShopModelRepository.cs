/*
 * Produces shop models in two ways: by wrapping regular customers who are already hired, or by
 * rolling a fresh candidate for a shop option looked up by ID. The options and the name service
 * are fetched from the service locator at construction, so both services must be registered before
 * this repository is created.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class RegularShopModelRepository : IRegularShopModelRepository
{
    private readonly INameService _nameService;
    private readonly List<RegularShopAttractOption> _shopOptions;
	
	public RegularShopModelRepository()
	{
		_shopOptions = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().GetRegularsData();
		_nameService = Singleton<ServiceLocator>.Instance.GetService<INameService>();
	}

	public List<RegularShopModel> GenerateExistingRegularsModels(IList<RegularCustomer> regularCustomers)
	{
		// Hired regulars get cost 0 and unlock level 0, and keep their existing name, sex, stats
		// and visuals.
		return regularCustomers
			.Select(regular =>
				new RegularShopModel(regular.RegularShopData.ID, regular.Name, regular.CustomerSex, regular.Stats,
					cost: 0, stars: regular.RegularShopData.Stars, isVIP: regular.RegularShopData.IsVIP, isHired: true,
					levelUnlock: 0, charVisualData: regular.State.CharacterVisualData)).ToList();
	}
	
	public RegularShopModel GenerateModelForShopId(string id, List<string> retiredNames)
	{
		RegularShopAttractOption option = _shopOptions.FirstOrDefault(s => s.RegularShopData.ID == id);

		RegularMetaData regularShopData = option.RegularShopData;

		// With int arguments, Random.Range excludes the upper bound, so this yields 0 or 1 cast to
		// CustomerSex.
		var sex = (CustomerSex) Random.Range(0, 2);

		string name;

		// Redraws until the generated name is not in retiredNames.
		do
		{
			name = _nameService.GenerateName(sex);
		} while (retiredNames.Contains(name));
		
		// Only the accepted name is reserved, after the loop; rejected draws are not.
		_nameService.ReserveName(name);

		// Stats, cost and unlock level come from the option, stars and VIP from its metadata, and
		// visuals are generated fresh for the rolled sex.
		return new RegularShopModel(regularShopData.ID, name, sex,
			new RegularStats
			{
				Strength = option.Strength, 
				Speed = option.Speed,
				Beauty = option.Beauty
			}, option.Cost, regularShopData.Stars, regularShopData.IsVIP, 
			isHired: false, levelUnlock: option.LevelUnlock, 
			charVisualData: CharacterVisualData.GenerateNewCharacterVisualData(true, sex, false));
	}
}
