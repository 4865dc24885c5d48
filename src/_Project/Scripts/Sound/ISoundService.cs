/*
 * Service contract holding reactive volumes for background music and sound effects, with methods
 * that play either kind by name.
 */
using GameSparks.Core;
using UnityEngine;

using DG.Tweening;
using UniRx;
/// <summary>
/// Plays clip.
/// </summary>
public interface ISoundService : IService
{
    ReactiveProperty<float> BgmVolume { get; set; }
    ReactiveProperty<float> SfxVolume { get; set; }

    void PlaySfx(string name);
    void PlayBgm(string name);
}
