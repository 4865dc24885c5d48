/*
 * Tournament window service exposing open state as a reactive property, opening at a competition
 * index, and observables for regular and competition selection.
 */
using System;
using UnityEngine;
using XPLevelWidget;
using Quests;
using MVC;
using GameSparks.Core;
using UniRx;

namespace TournamentWindow
{
	public interface ITournamentWindowController : IService
    {
		ReactiveProperty<bool> IsOpened { get; set; }
        void OpenAtCompetition(int index);

        IObservable<bool> IsRegularSelected { get; }
        IObservable<bool> IsCompetitionSelected { get; }

    }
}
