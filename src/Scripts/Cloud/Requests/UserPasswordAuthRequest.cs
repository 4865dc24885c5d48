/*
 * Signs in with a user name and password through a GameSparks authentication request. It records
 * whether the sign-in succeeded and whether the account is new.
 */
using System;
using Cloud;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class UserPasswordAuthRequest : BaseRequest, IRequest
{
    public bool Success { get; private set; }
    public bool IsNewPlayer { get; private set; }

    public IObservable<Unit> Execute(string username, string password)
    {
        // Success is reset before sending, so a reused instance does not report an earlier success
        // when this attempt never reaches OnLoadedSuccess.
        Success = false;
        
        new AuthenticationRequest()
            .SetUserName(username)
            .SetPassword(password)
            .Send((_) => { OnLoadResponseCallback(_);});
            
        return GetLoadSubject();
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
        var authResponse = (AuthenticationResponse) response;
        Debug.LogFormat("UserPasswordAuthRequest with UserID:{0} DisplayName:{1}", authResponse.UserId, authResponse.DisplayName);
        Success = true;
        // Execute does not reset IsNewPlayer, so it keeps its last value when NewPlayer is null.
        if (authResponse.NewPlayer != null) IsNewPlayer = authResponse.NewPlayer.Value;
    }
}
