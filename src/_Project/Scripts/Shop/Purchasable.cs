/// <summary>
/// Five gem chest products, GemChest1 to GemChest5, numbered 0 to 4.
/// </summary>
public enum Purchasable
{
    GemChest1,
    GemChest2,
    GemChest3,
    GemChest4,
    GemChest5
}
