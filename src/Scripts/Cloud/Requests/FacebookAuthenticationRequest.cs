/*
 * Logs the player into Facebook with public profile and email read permissions, initialising the
 * Facebook SDK first if needed, then exchanges the Facebook access token for a GameSparks session.
 * OnFacebookInited runs the login and either sends the connect request or, on a failed login,
 * stores the error and signals _loadSubject directly without any server call. OnLoadedSuccess
 * records success, whether the account is new and the display name.
 */
using System;
using System.Collections.Generic;
using Cloud;
using Facebook.Unity;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class FacebookAuthenticationRequest : BaseRequest, IRequest
{
    public bool Success { get; private set; }
    public bool IsNewPlayer { get; private set; }
    public string DisplayName { get; private set; }

    public IObservable<Unit> Execute()
    {
        Success = false;

        if (!FB.IsInitialized)
            FB.Init(OnFacebookInited, null, null);
        else
            OnFacebookInited();

        return GetLoadSubject();
    }

    void OnFacebookInited()
    {
        FB.ActivateApp();
        Debug.Log("Logging Into Facebook...");
        var perms = new List<string>{"public_profile", "email"};
		FB.LogInWithReadPermissions(perms,result => {
            if (FB.IsLoggedIn) 
			{
                Debug.Log("Logged In, Connecting GS via FB..");

                // Connects without linking to the current player, switches to the Facebook-linked
                // player where possible and syncs the display name from Facebook.
                new FacebookConnectRequest()
                .SetAccessToken(AccessToken.CurrentAccessToken.TokenString)
				.SetDoNotLinkToCurrentPlayer(true)
				.SetSwitchIfPossible(true)
				.SetSyncDisplayName(true)
                .Send((_) => { OnLoadResponseCallback(_);});

            } 
			else 
			{
                Debug.LogError("Facebook Login Failed:" + result.Error);
                Error = result.Error;
                _loadSubject.OnNext(Unit.Default);
            }
		}
        );
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
        var authResponse = (AuthenticationResponse) response;
        Debug.LogFormat("GS Authed With Facebook. authResponse.SwitchSummary {0} authResponse.NewPlayer {1} UserId {2}", authResponse.SwitchSummary != null, authResponse.NewPlayer, authResponse.UserId);
        Success = true;
        // When NewPlayer is absent, IsNewPlayer keeps whatever value it had from an earlier call.
        if (authResponse.NewPlayer != null) IsNewPlayer = authResponse.NewPlayer.Value;
        DisplayName = authResponse.DisplayName;
    }
}
