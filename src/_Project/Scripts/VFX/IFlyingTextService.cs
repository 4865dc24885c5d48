/*
 * Shows floating value text of a given kind, such as coins, XP or stat gains, at a world position.
 */
using UnityEngine;

public enum FlyingTextType
{
    Coins,
    Xp,
    Crowns,
    StrengthXpGain,
    SpeedXpGain,
    BeautyXpGain
}

public class FlyingTextOptions
{
    public FlyingTextType Type;
    public int Value;
    public Vector3 WorldPos;
}

public interface IFlyingTextService : IService
{
    void ShowFlyingText(FlyingTextOptions options);
}
