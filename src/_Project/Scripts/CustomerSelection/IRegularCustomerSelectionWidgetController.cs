/*
 * Service holding the selected regular customer model as a reactive property, which subscribers
 * observe for changes.
 */
using UniRx;

namespace RegularCustomerSelectionWidget
{
    public interface IRegularCustomerSelectionWidgetController : IService
    {
        ReactiveProperty<IRegularCustomerModel> SelectedRegular { get; }
    }
}
