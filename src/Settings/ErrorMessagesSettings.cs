/*
 * Player-facing texts for in-app purchase failures, one string per failure kind described in its
 * tooltip, created through the Settings/ErrorMessages asset menu. No field has a default in code,
 * so each one has to be filled in on the asset.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Settings/ErrorMessages")]
public class ErrorMessagesSettings : GymWorld.Settings
{
    [Header("IAP")]
    [Tooltip("The system purchasing feature is unavailable.")]
    public string PurchasingUnavailable;
    [Tooltip("A purchase was already in progress when a new purchase was requested.")]
    public string ExistingPurchasePending;
    [Tooltip("The product is not available to purchase on the store.")]
    public string ProductUnavailable;
    [Tooltip("Signature validation of the purchase's receipt failed.")]
    public string SignatureInvalid;
    [Tooltip("The user opted to cancel rather than proceed with the purchase.")]
    public string UserCancelled;
    [Tooltip("There was a problem with the payment.")]
    public string PaymentDeclined;
    [Tooltip("A duplicate transaction error when the transaction has already been completed successfully.")]
    public string DuplicateTransaction;
}
