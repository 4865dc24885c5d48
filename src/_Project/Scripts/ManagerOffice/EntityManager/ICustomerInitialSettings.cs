/*
 * Entity contract exposing a customer's maximum stamina and preferred furniture flavors.
 */
namespace AI
{
    public interface ICustomerInitialSettings : IEntity
    {
        Stamina MaxStamina { get; }
        FurnitureFlavors PreferedFurniture { get; }
    }
}
