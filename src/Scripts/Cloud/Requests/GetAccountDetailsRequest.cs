/*
 * Fetches the signed-in account's details from GameSparks and exposes its user id, display name
 * and whether an FB external id is linked. Execute sends the request, routes the reply to the base
 * OnLoadResponseCallback and returns the base load subject, and the OnLoadedSuccess override fills
 * the properties.
 */
using System;
using Cloud;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class GetAccountDetailsRequest : BaseRequest, IRequest
{
    public string UserID { get; private set; }

    public string DisplayName { get; private set; }

    public bool HasFBExternalID { get; private set; }

    public IObservable<Unit> Execute()
    {
        new AccountDetailsRequest().Send(_ => OnLoadResponseCallback(_));
        return GetLoadSubject();
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
        var accountDetailsResponse = (AccountDetailsResponse) response;
        Debug.Log("AccountDetailsData OnLoadedSuccess");
        UserID = accountDetailsResponse.UserId;
        DisplayName = accountDetailsResponse.DisplayName;

        GSData externalIds = accountDetailsResponse.BaseData.GetGSData("externalIds");
        // Only the presence of the "FB" key sets the flag; its value is not read.
        HasFBExternalID = externalIds.ContainsKey("FB");
    }
}
