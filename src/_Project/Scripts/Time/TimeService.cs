/*
 * Keeps a scaled and an unscaled clock and the tickables registered to each. Each Tick call
 * advances the unscaled clock by Unity's unscaled delta. It then advances the scaled clock by
 * Unity's delta times its own timeScale. Each group's objects are ticked with that group's delta.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeService : ITimeService
{
    private class TimeProvider : ITimeProvider
    {
        public float time { get; set; }
        public float deltaTime { get; set; }
        public float timeScale { get; set; } = 1f;
    }

    private readonly Dictionary<TimeGroup, TimeProvider> _providers = new Dictionary<TimeGroup, TimeProvider>
    {
        { TimeGroup.Scaled, new TimeProvider() },
        { TimeGroup.Unscaled, new TimeProvider() }
    };

    private readonly Dictionary<TimeGroup, List<ITickable>> _tickables = new Dictionary<TimeGroup, List<ITickable>>
    {
        { TimeGroup.Scaled, new List<ITickable>() },
        { TimeGroup.Unscaled, new List<ITickable>() }
    };

    public void RegisterForTick(ITickable tickable, TimeGroup group = TimeGroup.Scaled)
    {
        _tickables[group].Add(tickable);
    }

    public void UnregisterFromTick(ITickable tickable, TimeGroup group = TimeGroup.Scaled)
    {
        _tickables[group].Remove(tickable);
    }

    public ITimeProvider GetTimeProvider(TimeGroup group = TimeGroup.Scaled)
    {
        return _providers[group];
    }

    public void Tick()
    {
        Tick(TimeGroup.Unscaled, Time.unscaledDeltaTime);
        // Time.deltaTime already carries Unity's own time scale, so the two multiply: a 0.02 s
        // frame with timeScale 2 adds 0.04.
        Tick(TimeGroup.Scaled, Time.deltaTime * _providers[TimeGroup.Scaled].timeScale);
    }

    private void Tick(TimeGroup group, float deltaTime)
    {
        var provider = _providers[group];
        provider.deltaTime = deltaTime;
        provider.time += deltaTime;

        // A copy is iterated, so a tickable may register or unregister during its tick. One added
        // now first ticks on the next call.
        foreach (var tickable in _tickables[group].ToArray())
            tickable.Tick(deltaTime);
    }
}
