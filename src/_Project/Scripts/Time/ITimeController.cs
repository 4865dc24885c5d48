/*
 * Service exposing reactive time since game start, a paused flag and a pause call.
 */
using UniRx;

public interface ITimeController : IService
{
    ReactiveProperty<float> TimeSinceGameStart { get; }
    bool IsPaused { get; }
    void Pause(bool stopTime);
}
