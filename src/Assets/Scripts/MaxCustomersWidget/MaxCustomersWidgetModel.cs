/*
 * Exposes the visit director service's MaxCustomers reactive property, with the service fetched
 * once from the service locator at construction.
 */
using UniRx;

namespace MaxCustomersWidget
{
    public class MaxCustomersWidgetModel
    {
        private readonly IVisitDirectorService _visitDirectorService;

        public MaxCustomersWidgetModel()
        {
            _visitDirectorService = Singleton<ServiceLocator>.Instance.GetService<IVisitDirectorService>();
        }

        public ReactiveProperty<int> MaxCustomers
        {
            get { return _visitDirectorService.MaxCustomers; }
        }
    }
}
