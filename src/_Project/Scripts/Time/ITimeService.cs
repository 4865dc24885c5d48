/// <summary>
/// Tick registration per time group, scaled or unscaled, with a time provider per group. Register,
/// unregister and the provider getter all default to Scaled, so Unscaled use needs the group passed
/// explicitly.
/// </summary>
public enum TimeGroup
{
    Scaled,
    Unscaled
}

public interface ITickable
{
    void Tick(float deltaTime);
}

public interface ITimeProvider
{
    float time { get; }
    float deltaTime { get; }
    /// <summary>
    /// timeScale has a setter, unlike time and deltaTime.
    /// </summary>
    float timeScale { get; set; }
}

public interface ITimeService : IService
{
    void RegisterForTick(ITickable tickable, TimeGroup group = TimeGroup.Scaled);
    void UnregisterFromTick(ITickable tickable, TimeGroup group = TimeGroup.Scaled);
    ITimeProvider GetTimeProvider(TimeGroup group = TimeGroup.Scaled);
}
