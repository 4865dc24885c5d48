/// <summary>
/// String names of sound effects; only the fanfare is listed here.
/// </summary>
public static class SoundNames
{
    public const string FANFARE = "Fanfare";
}
