/*
 * Marker interface that extends IEntityViewPresenter without adding members.
 */
namespace EntitySelection
{
    public interface IPhysicalEntityViewPresenter : IEntityViewPresenter
    {
    }
}
