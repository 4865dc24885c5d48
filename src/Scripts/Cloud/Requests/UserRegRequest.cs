/*
 * Registers a new GameSparks account with a display name, user name and password, and sets Success
 * when the server returns a registration response.
 */
using System;
using Cloud;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class UserRegRequest : BaseRequest, IRequest
{
    public bool Success { get; private set; }

    public IObservable<Unit> Execute(string displayName, string username, string password)
    {
        // Cleared first so that Success reflects only the response to this call.
        Success = false;
        
        new RegistrationRequest()
            .SetDisplayName(displayName)
            .SetUserName(username)
            .SetPassword(password)
            .Send((_) => { OnLoadResponseCallback(_); });
        
        return GetLoadSubject();
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
        var registrationResponse = (RegistrationResponse) response;
        Debug.LogFormat("UserPasswordAuthRequest success with UserID:{0} DisplayName:{1}", registrationResponse.UserId, registrationResponse.DisplayName);
        Success = true;
    }
}
