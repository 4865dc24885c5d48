/*
 * An empty marker interface for the parts kept in an EntityContainer.
 */
namespace AI
{
    public interface IEntity
    {
    }
}
