/// <summary>
/// Three stats, Strength, Speed and Beauty, numbered 0 to 2.
/// </summary>
public enum StatName
{
    Strength,
    Speed,
    Beauty
}
