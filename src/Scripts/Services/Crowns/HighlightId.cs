/// <summary>
/// A constant highlight id for crown gathering.
/// </summary>
public static class HighlightId
{
  public const int CrownGathering = 3;
}
