/*
 * Shared selection state: the selected regular customer and entity view are settable properties,
 * plus reactive flags for the regular selection panel and the open state.
 */
using AI;
using UniRx;

namespace EntitySelection
{
    public interface IEntitySelectionService : IService
    {
        RegularCustomer SelectedRegularCustomer { get; set; }
        ISelectableEntityView SelectedEntityView { get; set; }
        ReactiveProperty<bool> IsRegularSelectionOpen { get; set; }
        ReactiveProperty<bool> IsOpened { get; set; }
    }
}
