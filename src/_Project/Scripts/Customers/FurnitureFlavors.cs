/// <summary>
/// The four flavours a customer can prefer, numbered 0 to 3.
/// </summary>
public enum FurnitureFlavors
{
    Sweet = 0,
    Sour = 1,
    Salty = 2,
    Bitter = 3
}
