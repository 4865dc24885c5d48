/*
 * Declares daily and weekly competitions and the services around them. ICompetitionsService is
 * keyed by a regular's name. It joins a competition for a stat, plays or buys minigame attempts
 * and scores results. It also exposes observables for play eligibility, membership, attempt counts
 * and new results. IMedalsService keeps reactive counts of medals earned and of medals on display,
 * with calls to reserve and return them.
 */
using System;
using System.Collections.Generic;
using UniRx;

public enum CompetitionType
{
    Daily,
    Weekly
}

public interface ICompetitionsService : IService
{
    List<Competition> GetCompetitions();
    Competition GetCompetition(string regularName);
    void JoinCompetition(string regularName, CompetitionType competitionType, StatName statName);
    void PlayMinigame(string regularName);
    void PurchasePlayAttempt(string regularName);
    int CalculateResultAndAddHistoryLog(Competition competition, int gameBonus);
    IObservable<bool> OnCanPlayMinigameChanged(string regularName);
    IObservable<bool> OnIsInCompetitionChanged(string regularName);
    IObservable<int> OnPlayAttemptsChanged(string regularName);
    IObservable<int> OnPurchasedAttemptsChanged(string regularName);
    IObservable<Tuple<string, int>> OnRegularNewResult();
}

public interface IMedalsService : IService
{
    ReactiveDictionary<Medal, int> MedalsEarned { get; }
    ReactiveDictionary<Medal, int> MedalsDisplayed { get; }
    bool CanReserveForDisplay(Medal medal);
    void ReserveForDisplay(Medal medal);
    void ReturnFromDisplay(Medal medal);
}
