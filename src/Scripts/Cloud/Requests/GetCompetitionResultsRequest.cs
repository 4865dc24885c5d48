/*
 * Fetches the ranking of one competition through a custom GameSparks log event keyed by the
 * competition ID, and turns each ranking entry into a CompetitionPlacement.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;

public class CompetitionPlacement
{
    public string DisplayName;
    public string RegularName;
    public int Result;
    public bool OwnResult;
}
public class GetCompetitionResultsRequest : BaseRequest
{
    public List<CompetitionPlacement> CompetitionPlacements { get; private set; }

    public IObservable<Unit> Execute(Competition competition)
    {
        new LogEventRequest().SetEventKey("COMPETITION_GET_RESULT")
            .SetEventAttribute("ID", competition.ID)
            .Send((_) => { OnLoadResponseCallback(_);});
            
        return GetLoadSubject();
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
        var logEventResponse = (LogEventResponse) response;
        GSData competitionData = logEventResponse.ScriptData;

        List<GSData> ranking = competitionData.GetGSDataList("ranking");
        // Without a ranking list, CompetitionPlacements keeps its previous contents, or stays null
        // before any load.
        if (ranking == null) return;

        // Sized to the ranking, and filled with one placement per entry in the order the server
        // sent them.
        CompetitionPlacements = new List<CompetitionPlacement>(ranking.Count);
        foreach (var entry in ranking)
        {
            // Each entry needs both result and ownResult, because .Value on a null result throws
            // InvalidOperationException and stops the whole conversion.
            CompetitionPlacements.Add(new CompetitionPlacement
            {
                DisplayName = entry.GetString("displayName"),
                RegularName = entry.GetString("regularName"),
                Result = entry.GetInt("result").Value,
                OwnResult = entry.GetBoolean("ownResult").Value
            });
        }
    }
}
