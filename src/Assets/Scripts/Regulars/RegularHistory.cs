/*
 * Collects history log entries in an in-memory list in the order they are added; each log kind
 * extends HistoryLog, which carries the customer's name.
 */
using System.Collections.Generic;

public class RegularHistory : IService
{
    private readonly List<HistoryLog> _logs = new List<HistoryLog>();

    public void AddHistoryLog(HistoryLog log)
    {
        _logs.Add(log);
    }
}

public abstract class HistoryLog
{
    public string CustomerName;
}

public class UsedGymEquipmentLog : HistoryLog
{
    public string DisplayName;
}

public class CompetitionLogEntered : HistoryLog
{
    public string CompetitionName;
}

public class CompetitionLogResult : HistoryLog
{
    public int Result;
}

namespace History
{
    public class InjuryChangeLog : HistoryLog
    {
    }
}
