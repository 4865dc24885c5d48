/*
 * Sends a Google Play purchase receipt and its signature to GameSparks and, when the response
 * reports added hard currency, adds that amount to the local gem balance and exposes it as
 * AmountPurchased.
 */
using System;
using Cloud;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine;

public class GooglePlayBuyGoodsRequest : BaseRequest
{
	public bool Success { get; private set; }

	public long AmountPurchased { get; private set; }

	public IObservable<Unit> Execute(string INAPP_PURCHASE_DATA, string INAPP_DATA_SIGNATURE)
	{
		new GameSparks.Api.Requests.GooglePlayBuyGoodsRequest()
								.SetSignedData(INAPP_PURCHASE_DATA)
								.SetSignature(INAPP_DATA_SIGNATURE)
								.Send((_) => { OnLoadResponseCallback(_);});
		return GetLoadSubject();
	}

	protected override void OnLoadedSuccess(GSTypedResponse response)
	{

		var buyResponse = (BuyVirtualGoodResponse) response;
		// A response without Currency2Added still sets Success, but adds no gems and leaves
		// AmountPurchased unchanged.
		if (buyResponse.Currency2Added != null)
		{
			AmountPurchased = buyResponse.Currency2Added.Value;
			var gemsService = ServiceLocator.Instance.GetService<IGemsService>();
			gemsService.Add((int) (buyResponse.Currency2Added.Value));
		}

		Success = true;
	}

	protected override void OnLoadedFailed(GSData error)
	{
		Success = false;
		Debug.LogFormat("GooglePlayBuyGoodsRequestEvent error {0}", error);
	}
}
