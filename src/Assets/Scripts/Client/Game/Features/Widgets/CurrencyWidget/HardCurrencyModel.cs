/*
 * Exposes the gem count of the IGemsService found through the ServiceLocator.
 */
using UniRx;
using MVC;

namespace CurrencyWidget
{
    public class HardCurrencyModel
    {
        private IGemsService _gemsService;
        
        public HardCurrencyModel()
        {
            // The service is looked up only once here, so it must be registered before this model
            // is created.
            _gemsService = Singleton<ServiceLocator>.Instance.GetService<IGemsService>();
        }

        public ReactiveProperty<int> Currency => _gemsService.Gems;
    }
}
