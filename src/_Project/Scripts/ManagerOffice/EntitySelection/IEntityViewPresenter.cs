/*
 * Base view for selected entities, which can be shown or hidden and given a name text.
 */
using UniRx;

namespace EntitySelection
{
    public interface IEntityViewPresenter : MVC.IBaseViewPresenter
    {
        void Show(bool show);

        void SetName(string text);
    }
}
