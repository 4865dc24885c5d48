/*
 * Lists the GameSparks virtual goods and turns each into a HardCurrencyItem, combining the
 * server's gem amount and bonus with the store product's localized title, description and price.
 * Execute stores the store products before sending, because OnLoadedSuccess matches each good to a
 * product by its Google Play product ID.
 */
using System;
using System.Linq;
using Cloud;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UniRx;
using UnityEngine.Purchasing;

public class GetVirtualGoodsRequest : BaseRequest
{
    private Product[] _products;
    private IconSettings _iconsSettings;
    public HardCurrencyItem[] VirtualGoods { get; private set; }

    public GetVirtualGoodsRequest()
    {
        _iconsSettings = ServiceLocator.Instance.GetService<ISettingsService>().Load<IconSettings>();
    }
    
    public IObservable<Unit> Execute(Product[] products)
    {
        _products = products;
        new ListVirtualGoodsRequest().Send((_) => { OnLoadResponseCallback(_);});
        return GetLoadSubject();
    }

    protected override void OnLoadedSuccess(GSTypedResponse response)
    {
        // The bonuses object must be present in ScriptData; goods whose short code has no key in
        // it get a bonus of zero.
        GSData bonuses = response.ScriptData.GetGSData("bonuses");
        var virtualGoodsResponse = (ListVirtualGoodsResponse) response;
        VirtualGoods = virtualGoodsResponse.VirtualGoods.Select(vg =>
        {
            string id = vg.GooglePlayProductId;
            int bonusHcAmount = 0;
            if (bonuses.ContainsKey(vg.ShortCode))
            {
                bonusHcAmount = (int)bonuses.GetInt(vg.ShortCode);
            }

            long hcAmount = vg.Currency2Cost.Value;
            var product = _products.FirstOrDefault(p => p.definition.storeSpecificId == id);
            ProductMetadata productMetadata;
            if (product != null)
            {
                productMetadata = product.metadata;
            }
            else
            {
                // Placeholder metadata keeps the good listable when no store product has this ID.
                productMetadata = new ProductMetadata("2 lv", "no title", "no description", "lv", 2);
            }

            // First throws when no GEM_CHESTS entry maps to this product ID, which aborts the
            // whole conversion.
            Purchasable purchasableType = InAppPurchaseService.GEM_CHESTS.First(kvp => kvp.Value == id).Key;
            // The trimmed title is used both as the shown name and as the key for the gem icon.
            string displayName = productMetadata.localizedTitle.Replace(" (Gym World)", string.Empty);
            return new HardCurrencyItem
                {
                    ID = purchasableType,
                    Name = displayName,
                    Description = productMetadata.localizedDescription,
                    Icon = _iconsSettings.GetGemItemSprite(displayName),
                    Cost = productMetadata.localizedPriceString,
                    HardCurrencyToGain = hcAmount,
                    BonusHardCurrency = bonusHcAmount
                };
        }).ToArray();
    }
}
