/*
 * Asks the server through the HAS_SAVEGAME event whether a cloud save exists. The reply's script
 * data fills the result properties, and the lastSaveGame object takes precedence over the plain
 * hasSave fields.
 */
using System;
using Cloud;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;

public class HasSaveGameRequest : BaseRequest, IRequest
{
    public bool HasSave { get; private set; }
    public bool HasNewSave { get; private set; }
    public string UploadID { get; private set; }
    public DateTime SaveTimeStamp { get; private set; }

    public IObservable<Unit> Execute()
    {
        new LogEventRequest().SetEventKey("HAS_SAVEGAME")
            .Send(_ => OnLoadResponseCallback(_));

        return GetLoadSubject();
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
        var logEventResponse = (LogEventResponse) response;
        GSData hasSaveGameData = logEventResponse.ScriptData;

        GSData lastSaveGame = hasSaveGameData.GetGSData("lastSaveGame");
        // When lastSaveGame exists it supplies the upload id and the save time. HasSave is not set
        // in this branch, so it keeps its prior value.
        HasNewSave = lastSaveGame != null;
        if (HasNewSave)
        {
            UploadID = lastSaveGame.GetString("id");
            long? unixTime = lastSaveGame.GetLong("ts");
            SaveTimeStamp = TimeUtil.UnixTimeToDateTime(unixTime.Value);	
        }
        else
        {
            // Otherwise hasSave and saveTime give the result. When hasSave is absent every
            // property keeps its prior value, and a missing saveTime leaves SaveTimeStamp
            // unchanged. UploadID is never set on this path.
            bool? hasSave = hasSaveGameData.GetBoolean("hasSave");
            if (hasSave != null)
            {
                HasSave = hasSave.Value;
                long? unixTime = hasSaveGameData.GetLong("saveTime");
                if (unixTime != null)
                    SaveTimeStamp = TimeUtil.UnixTimeToDateTime(unixTime.Value);
            }
        }
    }
}
