/// <summary>
/// Converts a contract length to whole days by dividing its time by 86400, the seconds in a day,
/// and truncating.
/// </summary>
public static class BaseExtensions
{
    public static int GetContractLengthInDays(this ContractLength contractLength)
    {
        return (int) (TimeUtil.TimeFromContractLength(contractLength) / (24 * 60 * 60));
    }
}
