/// <summary>
/// Two purchasable kinds: Evolvable is 0 and Consumable is 1.
/// </summary>
public enum ManagerOfficePurchasableType
{
    Evolvable,
    Consumable
}
