/*
 * Four options for how a CSV reader treats an empty line, numbered 0 to 3.
 */
namespace Mono.Csv
{
    public enum EmptyLineBehavior
    {
        NoColumns,
        EmptyColumn,
        Ignore,
        EndOfFile
    }
}
