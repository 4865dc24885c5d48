/*
 * Service that selects an entity through its EntityModel, the single input it takes.
 */
using AI;
using UniRx;

namespace EntitySelection
{
    public interface IEntitySelectionController : IService
    {
        void Select(EntityModel model);
    }
}
