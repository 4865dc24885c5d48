/// <summary>
/// The lengths a staff contract can run: a day, a week or a month.
/// </summary>
public enum ContractLength
{
    Day,
    Week,
    Month
}
