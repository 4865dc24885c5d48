/*
 * Widget view that displays a currency amount as preformatted text.
 */
using UniRx;

namespace CurrencyWidget
{
    public interface ICurrencyViewPresenter : MVC.IBaseViewPresenter
    {
        void SetCurrency(string currency);
    }
}
