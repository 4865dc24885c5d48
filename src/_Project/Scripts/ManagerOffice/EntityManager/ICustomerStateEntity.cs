/*
 * Entity contract exposing a customer's current stamina value as a read-only property.
 */
namespace AI
{
    public interface ICustomerStateEntity : IEntity
    {
        Stamina Stamina { get; }
    }
}
