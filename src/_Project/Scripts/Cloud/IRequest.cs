/*
 * An empty marker interface for requests in the Cloud namespace.
 */
namespace Cloud
{
    public interface IRequest
    {
    }
}
