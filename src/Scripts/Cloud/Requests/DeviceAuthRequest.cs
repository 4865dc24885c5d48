/*
 * Authenticates the device as a guest through GameSparks, sending a generated display name, and
 * records in Success whether the server accepted it.
 */
using System;
using Cloud;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class DeviceAuthRequest : BaseRequest, IRequest
{
    public bool Success { get; private set; }

    public IObservable<Unit> Execute()
    {
        // Reset first so a repeated Execute does not report an earlier success before this
        // response arrives.
        Success = false;
		DeviceAuthenticationRequest request = new DeviceAuthenticationRequest();
		string displayName = "Guest" + TimeUtil.GenRandomDateForDisplayName();
		request.SetDisplayName(displayName);
        request.Send((_) => { OnLoadResponseCallback(_);});
        
        return GetLoadSubject();
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
        var authResponse = (AuthenticationResponse) response;
        Debug.LogFormat("DeviceAuth with UserID:{0} DisplayName:{1}", authResponse.UserId, authResponse.DisplayName);
        Success = true;
    }
}
