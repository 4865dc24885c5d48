/*
 * Sells gem chests through Unity Purchasing and credits them after a server check. Init resolves
 * the needed services, registers each chest as a consumable product under its store ID and starts
 * store initialization. OnInitialized then fetches the virtual goods for the store's products and
 * only afterwards sets HasInitialized. Purchase records the item and asks the store to start
 * buying it. ProcessPurchase extracts the receipt's json and signature for validation and, on
 * success, confirms the purchase, adds gems, runs and clears any queued purchase action, and shows
 * the reward. OnPurchaseFailed clears that action and shows a message for known reasons.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


public class InAppPurchaseService : IInAppPurchaseService, IStoreListener, IService, IInitializable
{
	IGemsService _gemsService;
	IAnalyticsService _analytics;
	IPurchaseService _purchaseService;
	IStoreController _storeController;          // The Unity Purchasing system.
	IExtensionProvider _extensionProvider;      // The store-specific Purchasing subsystems.
	HardCurrencyItem[] _items = null;
	HardCurrencyItem _itemBeingPurchased;
	/// <summary>
	/// Null until Init runs, so HasInitialized must not be read before Init.
	/// </summary>
	UniRx.ReactiveProperty<bool> _hasInitialized = null;

	IconSettings _iconSettings;
	ErrorMessagesSettings _errorMessages;

	/// <summary>
	/// Keys become product IDs through ToString; values are the store-specific IDs for Google Play.
	/// </summary>
	public static readonly Dictionary<Purchasable, string> GEM_CHESTS = new Dictionary<Purchasable, string> {
		{Purchasable.GemChest1, "gemchest1"},
		{Purchasable.GemChest2, "gemchest2"},
		{Purchasable.GemChest3, "gemchest3"},
		{Purchasable.GemChest4, "gemchest4"},
		{Purchasable.GemChest5, "gemchest5"}
	};

	/// <summary>
	/// Fires once per confirmed chest purchase, after the gems are added.
	/// </summary>
	readonly Subject<Unit> _onGemChestPurchased = new Subject<Unit>();

	public UniRx.ReactiveProperty<bool> HasInitialized {
		get{return _hasInitialized;}
	}

	public void Init()
	{       
		_gemsService = Singleton<ServiceLocator>.Instance.GetService<IGemsService>();
		_analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
		_purchaseService = Singleton<ServiceLocator>.Instance.GetService<IPurchaseService>();
		_hasInitialized = new ReactiveProperty<bool>(false);

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// The product ID is the enum name, e.g. GemChest1, which Purchase later looks up with
		// id.ToString().
		GEM_CHESTS.ForEach(kvp => builder.AddProduct(kvp.Key.ToString(), ProductType.Consumable, new IDs { { kvp.Value, GooglePlay.Name } }));
		UnityPurchasing.Initialize(this, builder);

		ISettingsService settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
		_iconSettings = settingsService.Load<IconSettings>();
		_errorMessages = settingsService.Load<ErrorMessagesSettings>();
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("PurchaseService OnInitialized");
		// Store the initialized controller & extensions.
		_storeController = controller;
		_extensionProvider = extensions;

		var getVirtualGoodsEvt = new GetVirtualGoodsRequest();
		// HasInitialized turns true only after the goods list arrives, not when the store itself
		// is ready.
		getVirtualGoodsEvt.Execute(_storeController.products.all).Select(_ => getVirtualGoodsEvt.VirtualGoods).Take(1).Subscribe(r => {
			_items = r;
			_hasInitialized.Value = true;
		});
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded.
		Debug.LogErrorFormat("Error initializing IAP Store {0}", error);
	}

	public void Purchase(Purchasable id)
	{
		// Shows a message box while the store objects are unset, that is before OnInitialized or
		// after a failed initialization.
		if (!IsInitialized()) {
			Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>().ShowMessageBox("Purchase Service", "Failed to Initialize! Cannot purchase virtual goods!");
			return;
		}

		// Ids outside GEM_CHESTS are ignored without any feedback.
		if (GEM_CHESTS.ContainsKey(id)) {
			// Remembered for ProcessPurchase, which credits this item; only one purchase is
			// tracked at a time.
			_itemBeingPurchased = _items.First(i => i.ID == id);
			var product = _storeController.products.WithID(id.ToString());
            if (product != null) {
                _storeController.InitiatePurchase(product);
                Debug.LogFormat("Product purchasing {0}", product);
            } else { Debug.Log("Product is null"); }
		}
	}

	public HardCurrencyItem[] GetProducts()
	{
		return _items;
	}

	public IObservable<Unit> OnGemChestPurchased()
	{
		return _onGemChestPurchased;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		var product = e.purchasedProduct;
		// The receipt is nested JSON: the outer object's Payload is itself a JSON string whose
		// json and signature fields are sent for validation.
		var googlePlayWrapper = (JObject)JsonConvert.DeserializeObject(e.purchasedProduct.receipt);
		var innerJSON = (JObject)JsonConvert.DeserializeObject(googlePlayWrapper.GetValue("Payload").Value<string>());

		string json = innerJSON.GetValue("json").Value<string>();
		string signature = innerJSON.GetValue("signature").Value<string>();

		var googlePlayRequest = new GooglePlayBuyGoodsRequest();
		// Validation is asynchronous. The store is told Pending right away and the purchase is
		// confirmed only in this callback, so a failed check leaves it unconfirmed.
		googlePlayRequest.Execute(json, signature).Take(1).Subscribe(_ => {
			if (!googlePlayRequest.Success) {
				return;
			}

			_storeController.ConfirmPendingPurchase(product);
			// The gems added come from the item recorded in Purchase, while the dialog and
			// analytics use the amount the server reports.
			_gemsService.Add(_itemBeingPurchased.BonusHardCurrency);

			// The queued action runs once and is then cleared, so a later purchase does not run it
			// again.
			if (_purchaseService.ActionUponPurchase != null) {
				_purchaseService.ActionUponPurchase();
				_purchaseService.ActionUponPurchase = null;
			}

			_onGemChestPurchased.OnNext(Unit.Default);

			var dialogBoxController = Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>();
			dialogBoxController.ShowRewardDialogBox("Successfully purchased currency bag", new Quests.RewardInfo {
					RewardIcon = _iconSettings.GetIcon(IconType.HardCurrency),
					RewardAmount = CurrencyFormatter.CurrencyToString((int)googlePlayRequest.AmountPurchased)
				});

			_analytics.TrackVirtualGoodsPurchase(product.metadata.isoCurrencyCode, product.metadata.localizedPrice, product.definition.storeSpecificId);
			_analytics.TrackGemsSource("IAP", _itemBeingPurchased.Name, (int)googlePlayRequest.AmountPurchased);
		});

		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failReason)
	{
		var message = string.Format("{0} failed to be purchased because {1}", product, failReason);
		Debug.LogError(message);

		// Any failure drops the action queued for this purchase.
		_purchaseService.ActionUponPurchase = null;

		string errorMessage = null;

		switch(failReason) {
			case PurchaseFailureReason.PurchasingUnavailable:
				errorMessage = _errorMessages.PurchasingUnavailable;
				break;
			case PurchaseFailureReason.ExistingPurchasePending:
				errorMessage = _errorMessages.ExistingPurchasePending;
				break;
			case PurchaseFailureReason.ProductUnavailable:
				errorMessage = _errorMessages.ProductUnavailable;
				break;
			case PurchaseFailureReason.SignatureInvalid:
				errorMessage = _errorMessages.SignatureInvalid;
				break;
			case PurchaseFailureReason.UserCancelled:
				errorMessage = _errorMessages.UserCancelled;
				break;
			case PurchaseFailureReason.PaymentDeclined:
				errorMessage = _errorMessages.PaymentDeclined;
				break;
			case PurchaseFailureReason.DuplicateTransaction:
				errorMessage = _errorMessages.DuplicateTransaction;
				break;
			default:
				break;
		}

		// Reasons without a case, or with an empty configured message, show no dialog.
		if(string.IsNullOrEmpty(errorMessage))
			return;
		
		Singleton<ServiceLocator>.Instance.GetService<DialogBox.IDialogBoxController>().ShowMessageBox("PURCHASE FAILED", errorMessage);
	}

	bool IsInitialized()
	{
		return _storeController != null && _extensionProvider != null;
	}
}
