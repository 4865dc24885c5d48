/*
 * Exposes the reactive customer tier, lookups of upcoming ascension data and stamina, and an
 * ascend step checked against current crowns.
 */
using UniRx;

public interface IAscensionService : IService, IInitializable
{
    ReactiveProperty<int> CustomerTier { get; }
    AscensionLevelData GetNextAscensionData(int levelsForward = 0);
    Stamina GetCustomerStamina(int tiersForward = 0);
    bool CanAscend(int currentCrowns);
    void Ascend();
    bool IsStuckUntilAscension();
}
