/*
 * Writes an already formatted currency string into the widget's text field and does no formatting
 * itself.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace CurrencyWidget
{
    public class CurrencyViewPresenter : BaseViewPresenter, ICurrencyViewPresenter
    {
        [SerializeField]
        private Text CurrencyText;

        public void SetCurrency(string currency)
        {
            CurrencyText.text = currency;
        }
    }
}
