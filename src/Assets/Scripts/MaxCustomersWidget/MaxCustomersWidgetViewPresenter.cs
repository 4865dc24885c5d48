/*
 * Shows the maximum customer count as plain decimal text in the serialized Text component.
 */
using MVC;
using UnityEngine;
using UnityEngine.UI;

namespace MaxCustomersWidget
{
    public class MaxCustomersWidgetViewPresenter : BaseViewPresenter
    {
        [SerializeField] private Text MaxCustomersText;

        public void SetMaxCustomers(int maxCustomers)
        {
            MaxCustomersText.text = maxCustomers.ToString();
        }
    }
}
