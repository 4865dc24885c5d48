/*
 * Sends a COMPETITIONS_JOIN event carrying the competition's join data and returns the base load
 * subject. It reads no result from the reply.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using UniRx;

public class JoinCompetitionRequest : BaseRequest
{
    public IObservable<Unit> Execute(Competition competition)
    {
        new LogEventRequest().SetEventKey("COMPETITIONS_JOIN")
            .SetEventAttribute("COMP", competition.GetJoinCompetitionEventData())
            .Send((_) => { OnLoadResponseCallback(_);});
            
        return GetLoadSubject();
    }
}
