/*
 * Keeps the presenter's currency text in step with the gem count held by the gems service.
 */
using UniRx;

namespace CurrencyWidget
{
    public class HardCurrencyController
    {
        public HardCurrencyController(ICurrencyViewPresenter viewPresenter)
        {
            var model = new HardCurrencyModel();
         
            // A ReactiveProperty emits its current value on subscribe, so the view fills at once.
            model.Currency.Subscribe(p =>
            {
                viewPresenter.SetCurrency(CurrencyFormatter.CurrencyToString(p, 1));
            }).AddTo(viewPresenter);
        }
    }
}
