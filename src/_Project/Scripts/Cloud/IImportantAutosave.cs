/*
 * A service interface in the Cloud namespace with no members of its own.
 */
namespace Cloud
{
    public interface IImportantAutosave : IService, IInitializable, IDestroyable
    {
    }
}
