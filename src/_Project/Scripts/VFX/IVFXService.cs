/*
 * Service that plays one of eight effects at a world position; when the position is omitted,
 * default(Vector3) makes it the origin.
 */
using UnityEngine;

public enum VFX
{
    RewardConfetti,
    AscensionConfetti,
    CoinCollect,
    CrownCollect,
    XpCollect,
    DustOnPlacement,
    GoTo,
    UseEntity
}

public interface IVFXService : IService
{
    void Play(VFX effect, Vector3 worldPos = default(Vector3));
}
