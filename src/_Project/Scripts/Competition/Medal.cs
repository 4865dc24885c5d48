/// <summary>
/// Four medal values in declaration order: Gold is 0, Silver 1, Bronze 2 and None 3.
/// </summary>
public enum Medal
{
    Gold,
    Silver,
    Bronze,
    None
}
