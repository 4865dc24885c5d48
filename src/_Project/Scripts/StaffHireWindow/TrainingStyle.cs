/// <summary>
/// Three training styles, Normal, Intense and Harsh, numbered 0 to 2.
/// </summary>
public enum TrainingStyle
{
    Normal,
    Intense,
    Harsh
}
