// Stand-in for the app store's payment side: only a test's call makes a purchase paid; its receipts are what the GameSparks stand-in accepts, each once.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        private static int _paidPurchases;

        /// <summary>The next purchase the game starts is paid (one purchase per call).</summary>
        public static void PayNextPurchase() => _paidPurchases++;

        internal static bool TakePaidPurchase()
        {
            if (_paidPurchases == 0) return false;
            _paidPurchases--;
            return true;
        }
    }

    internal static class StoreReceipts
    {
        private static readonly HashSet<string> Unredeemed = new HashSet<string>();
        private static readonly string Secret = Guid.NewGuid().ToString("N");
        private static int _orders;

        /// <summary>A Google Play style receipt for a paid purchase: {Store, TransactionID, Payload: "{json, signature}"}.</summary>
        public static string Issue(string storeSpecificId)
        {
            string orderId = "GPA.STANDIN-" + ++_orders;
            string json = JsonConvert.SerializeObject(new
            {
                orderId,
                productId = storeSpecificId,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                purchaseState = 0,
                purchaseToken = orderId + "." + Secret
            });
            string signature = Sign(json);
            Unredeemed.Add(json + "\n" + signature);
            string payload = JsonConvert.SerializeObject(new { json, signature });
            return JsonConvert.SerializeObject(new { Store = GooglePlay.Name, TransactionID = orderId, Payload = payload });
        }

        /// <summary>True once for a receipt this store issued.</summary>
        public static bool Redeem(string json, string signature) => json != null && signature != null && Unredeemed.Remove(json + "\n" + signature);

        private static string Sign(string json) => Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(Secret + json)));
    }
}
