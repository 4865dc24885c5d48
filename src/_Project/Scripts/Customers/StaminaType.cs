/// <summary>
/// Six stamina tiers numbered 0 to 5, with Max as an alias of Type5. An extension maps each tier to
/// a fixed color by using its number as an index into a six-entry table.
/// </summary>
public enum StaminaType
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    Type4 = 4,
    Type5 = 5,
    Max = 5
}

public static class StaminaTypeExtensions
{
    private static readonly UnityEngine.Color[] TierColors =
    {
        new UnityEngine.Color(0.4f, 0.8f, 0.3f), new UnityEngine.Color(0.2f, 0.7f, 0.9f), new UnityEngine.Color(0.3f, 0.4f, 0.9f),
        new UnityEngine.Color(0.7f, 0.3f, 0.9f), new UnityEngine.Color(0.95f, 0.6f, 0.2f), new UnityEngine.Color(0.9f, 0.2f, 0.2f)
    };

    public static UnityEngine.Color GetTierColor(this StaminaType type)
    {
        // A value cast from an int outside 0 to 5 throws IndexOutOfRangeException; Max reads index
        // 5, the same color as Type5.
        return TierColors[(int)type];
    }
}
