/*
 * Reactive player level and experience, with the experience needed.
 */
using UniRx;

public interface ILevelXPService : IService, IInitializable, IDestroyable
{
    ReactiveProperty<int> Level { get; }
    ReactiveProperty<int> Experience { get; }
    int ExperienceNeeded { get; }
}
