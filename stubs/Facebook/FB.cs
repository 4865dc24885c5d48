// Stand-in for the Facebook SDK (Facebook.Unity): it initialises, and every login ends without a token, as a cancelled login does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
    }

    public interface ILoginResult : IResult { }

    public class AccessToken
    {
        /// <summary>Always null: no login ever succeeds here.</summary>
        public static AccessToken CurrentAccessToken => null;

        public string TokenString { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>Initialises; the callback runs on the next frame, as the SDK's does.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            NextFrame(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook: app activated");
        }

        /// <summary>The login ends on the next frame without a token, as when the player cancels it.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            NextFrame(() => callback?.Invoke(new LoginResult("Login cancelled")));
        }

        private static void NextFrame(Action action)
        {
            Action once = null;
            once = () =>
            {
                Engine.Updated -= once;
                action();
            };
            Engine.Updated += once;
        }

        private sealed class LoginResult : ILoginResult
        {
            public LoginResult(string error)
            {
                Error = error;
            }

            public string Error { get; }
        }
    }
}
