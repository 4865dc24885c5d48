/*
 * Creates its own model and pushes the max customers value to the view. StartWith sends the
 * current value first so the view is filled at once. AddTo ends the subscription with the view.
 */
using UniRx;

namespace MaxCustomersWidget
{
    public class MaxCustomersWidgetController
    {
        public MaxCustomersWidgetController(MaxCustomersWidgetViewPresenter viewPresenter)
        {
            var model = new MaxCustomersWidgetModel();
            model.MaxCustomers.StartWith(model.MaxCustomers.Value).Subscribe(maxCustomers =>
            {
                viewPresenter.SetMaxCustomers(maxCustomers);
            }).AddTo(viewPresenter);
        }
    }
}
