// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): each event goes to the console; the GA* enums are declared in src/, so they come in as Enum.
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize() => Log("initialized");

        public static void NewResourceEvent(Enum flowType, string currency, float amount, string itemType, string itemId)
            => Log($"resource {flowType} {currency} {amount} {itemType} {itemId}");

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
            => Log($"business {currency} {amount} {itemType} {itemId} {cartType}");

        public static void NewProgressionEvent(Enum status, string progression01)
            => Log($"progression {status} {progression01}");

        public static void NewProgressionEvent(Enum status, string progression01, string progression02)
            => Log($"progression {status} {progression01}:{progression02}");

        public static void NewProgressionEvent(Enum status, string progression01, string progression02, string progression03)
            => Log($"progression {status} {progression01}:{progression02}:{progression03}");

        public static void NewProgressionEvent(Enum status, string progression01, string progression02, int score)
            => Log($"progression {status} {progression01}:{progression02} score {score}");

        public static void NewDesignEvent(string eventName) => Log($"design {eventName}");

        public static void NewDesignEvent(string eventName, float eventValue) => Log($"design {eventName} {eventValue}");

        public static void SetCustomDimension01(string dimension) => Log($"custom dimension 01 {dimension}");

        private static void Log(string text) => Debug.Log("GameAnalytics: " + text);
    }
}
