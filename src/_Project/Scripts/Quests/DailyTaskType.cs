/*
 * Four daily task kinds, Q1 to Q3 and QOverall, numbered 0 to 3.
 */
namespace Quests
{
    public enum DailyTaskType
    {
        Q1,
        Q2,
        Q3,
        QOverall
    }
}
