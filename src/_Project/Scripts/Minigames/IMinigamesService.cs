/*
 * Service contract that starts a minigame for a named regular in a competition, tracks whether one
 * is open, and ends it.
 */
using System;
using GymWorld;
using UniRx;

using UnityEngine;

namespace Minigames
{
    public interface IMinigamesService : IService
    {
        ReactiveProperty<bool> IsOpened { get; set; }

        void StartMinigame(String regularName, Competition competition);
        void OnMinigameEnd();
    }
}
