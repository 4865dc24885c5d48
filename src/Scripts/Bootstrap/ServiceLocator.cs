/*
 * Holds a process-wide list of service objects and looks them up by type. It also runs their Init,
 * LateInit and Destroy hooks in registration order.
 */
using System.Collections.Generic;
using System.Linq;

public interface IService
{
}

public interface IInitializable
{
    void Init();
}

public interface ILateInitializable
{
    void LateInit();
}

public interface IDestroyable
{
    void Destroy();
}

public class Singleton<T> where T : class, new()
{
    private static T _instance;

    /// <summary>
    /// Creates the instance on first access and returns the same instance afterwards.
    /// </summary>
    public static T Instance => _instance ?? (_instance = new T());
}

public class ServiceLocator : Singleton<ServiceLocator>
{
    private readonly List<object> _services = new List<object>();

    public void RegisterService(object service)
    {
        _services.Add(service);
    }

    public void UnregisterService(object service)
    {
        _services.Remove(service);
    }

    public T GetService<T>()
    {
        // Returns the first registered object assignable to T, or null or default when none
        // matches.
        return _services.OfType<T>().FirstOrDefault();
    }

    public void InitServices()
    {
        // The index loop re-reads Count on every pass, so a service registered during another
        // service's Init is initialized in the same pass.
        for (int i = 0; i < _services.Count; i++)
            (_services[i] as IInitializable)?.Init();
    }

    public void LateInitServices()
    {
        for (int i = 0; i < _services.Count; i++)
            (_services[i] as ILateInitializable)?.LateInit();
    }

    public void DestroyServices()
    {
        // Copying to a list first lets Destroy unregister services without disturbing the
        // enumeration; the list is then emptied.
        foreach (var destroyable in _services.OfType<IDestroyable>().ToList())
            destroyable.Destroy();
        _services.Clear();
    }
}
