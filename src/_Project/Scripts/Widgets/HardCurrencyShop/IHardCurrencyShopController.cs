/*
 * Service exposing the hard currency shop's open state as a settable reactive property.
 */
using UniRx;

namespace HardCurrencyShop
{
    public interface IHardCurrencyShopController : IService
    {
        ReactiveProperty<bool> IsOpened { get; set; }
    }
}
