/*
 * Gets the server's time by sending the GET_SERVER_TIME log event, then converts the Unix "time"
 * value from the reply's script data into ServerTime.
 */
using System;
using Cloud;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class GetServerTimeRequest : BaseRequest, IRequest
{
    public DateTime ServerTime { get; set; }

    public IObservable<Unit> Execute()
    {
        new LogEventRequest().SetEventKey("GET_SERVER_TIME")
            .Send((_) => { OnLoadResponseCallback(_);});
            
        return GetLoadSubject();
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
        var logEventResponse = (LogEventResponse) response;
        GSData scriptData = logEventResponse.ScriptData;
        long? time = scriptData.GetLong("time");
        // If the reply has no "time", ServerTime keeps its previous value, which is the default
        // DateTime on a fresh instance.
        if (time != null)
        {
            ServerTime = TimeUtil.UnixTimeToDateTime(time.Value);
            Debug.LogFormat("ServerTime {0}", ServerTime);
        }
    }
}
