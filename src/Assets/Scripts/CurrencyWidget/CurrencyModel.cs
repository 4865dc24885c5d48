/*
 * Exposes the coin service's coin count as the widget's currency value.
 */
using UniRx;

namespace CurrencyWidget
{
    public class CurrencyModel
    {
        private ICoinsService _coinsService;

        public ReactiveProperty<long> Currency
        {
            get { return _coinsService.Coins; }
        }

        /// <summary>
        /// The service is looked up only once, here, so ICoinsService must be registered before
        /// this model is constructed.
        /// </summary>
        public CurrencyModel()
        {
            _coinsService = Singleton<ServiceLocator>.Instance.GetService<ICoinsService>();
        }
    }
}
