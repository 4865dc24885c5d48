using System;
using UniRx;

namespace CurrencyWidget
{
    public class CurrencyController
    {
	    public CurrencyController(ICurrencyViewPresenter viewPresenter)
	    {
	        // The model is held only by this subscription, which is disposed along with the view
	        // presenter.
	        var model = new CurrencyModel();

            // Subscribe to currency changes and set resources in the view presenter
			model.Currency.Subscribe(currency =>
			{ 
				viewPresenter.SetCurrency(CurrencyFormatter.CurrencyToString(currency));
			}).AddTo(viewPresenter);
        }
    }
}
