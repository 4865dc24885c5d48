/*
 * Sends the app version string and version code in a VERSION_CHECK event and stores the server's
 * versionCheck verdict in VersionIsOK.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;

public class VersionCheckRequest : BaseRequest, Cloud.IRequest
{
    /// <summary>
    /// Stays false until a successful reply sets it from the versionCheck value.
    /// </summary>
    public bool VersionIsOK { get; private set; }
    public IObservable<Unit> Execute(string appVersion, int versionCode)
    {
        new LogEventRequest().SetEventKey("VERSION_CHECK")
        .SetEventAttribute("APP_VERSION", appVersion)
        .SetEventAttribute("APP_VERSION_CODE", versionCode)
        .Send((_) => { OnLoadResponseCallback(_);});
            
        return GetLoadSubject();
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
       var logEventResponse = (LogEventResponse) response;
       var versionCheck = logEventResponse.ScriptData.GetBoolean("versionCheck");
       VersionIsOK = versionCheck.Value;
    }
}
