/// <summary>
/// Minimal customer contract: a name and its equipment-use state.
/// </summary>
public interface ICustomer
{
    string Name { get; }
    AI.CustomerEquipmentUse StateEquipmentUse { get; }
}
