/*
 * Five comparison operators for quests, from Bigger at 0 to LesserOrEqual at 4.
 */
namespace Quests
{
    public enum CompareOperator
    {
        Bigger,
        BiggerOrEqual,
        Equal,
        Lesser,
        LesserOrEqual
    }
}
