/*
 * Requests the competitions available at a given player level through a custom GameSparks log
 * event and rebuilds Data from the returned list. Each entry's end time is turned into seconds
 * remaining, measured from the local clock when the response is handled. Its type string is parsed
 * case-insensitively into CompetitionType.
 */
using System;
using System.Collections.Generic;
using Cloud;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;

public class GetCompetitionsRequest : BaseRequest, IRequest
{
    public List<CompetitionData> Data { get; private set; }

    public GetCompetitionsRequest()
    {
        // Created once so callers can keep a reference to the same list, which each successful
        // response clears and refills.
        Data = new List<CompetitionData>();
    }

    public IObservable<Unit> Execute(int level)
    {
        new LogEventRequest().SetEventKey("COMPETITIONS_GET")
            .SetEventAttribute("LEVEL", level)
            .Send((_) => { OnLoadResponseCallback(_);});
            
        return GetLoadSubject();
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
        var logEventResponse = (LogEventResponse) response;
        GSData competitionData = logEventResponse.ScriptData;
        DateTime timeNow = DateTime.Now;

        Data.Clear();
        List<GSData> competitionList = competitionData.GetGSDataList("competitions");
        // The competitions list must be present, since a foreach over null throws.
        foreach (var entry in competitionList)
        {
            DateTime timeEnd = DateTime.Parse(entry.GetString("endTime"));
            // An end time 90 minutes after the local time gives an EndTime of 5400 seconds; an end
            // already in the past gives a negative value.
            var remainingTime = timeEnd - timeNow;
            CompetitionType type = (CompetitionType) Enum.Parse(typeof(CompetitionType), entry.GetString("type"), true);

            // Missing counts fall back to one play attempt and zero purchased attempts.
            int playAttempts = 1;
            long? playAttemptsValue = entry.GetInt("playAttempts");
            if (playAttemptsValue != null) playAttempts = (int)playAttemptsValue;
            
            int purchasedAttempts = 0;
            long? purchasedAttemptsValue = entry.GetInt("purchasedAttempts");
            if (purchasedAttemptsValue != null) purchasedAttempts = (int) purchasedAttemptsValue;
            
            Data.Add(new CompetitionData
            {
                ID = entry.GetString("id"),
                Type = type,
                GymEquipmentName = entry.GetString("equipment"),
                EndTime = remainingTime.TotalSeconds,
                RegularParticipating = entry.GetString("regularName"),
                PlayAttempts = playAttempts,
                PurchasedAttempts = purchasedAttempts,
                Result = entry.GetInt("result").Value
            });
        }
    }
}
