// Stand-in for GameSparks' core SDK types (GS, GSTypedRequest, GSTypedResponse); requests go to the in-process GameSparksServer.
using System;
using System.Collections.Generic;

namespace GameSparks.Core
{
    public sealed class GS
    {
        public static readonly GS Instance = new GS();

        public GSPlatform GSPlatform { get; } = new GSPlatform();
    }

    public sealed class GSPlatform
    {
        /// <summary>The player this device is signed in as (kept like the SDK's stored session), or null.</summary>
        public string UserId => GameSparksServer.CurrentUserId;
    }

    public abstract class GSTypedRequest<TRequest, TResponse> where TRequest : GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        private readonly string _type;
        protected readonly Dictionary<string, object> Data = new Dictionary<string, object>();

        protected GSTypedRequest(string type)
        {
            _type = type;
        }

        protected TRequest Set(string key, object value)
        {
            Data[key] = value is GSData data ? data.BaseData : value;
            return (TRequest)this;
        }

        /// <summary>The server works the request out at once; the callback runs on the next frame (Engine.Updated), as an answer from the network would.</summary>
        public void Send(Action<TResponse> callback)
        {
            GSData answer = GameSparksServer.Handle(_type, GSData.Copy(Data));
            var response = (TResponse)Activator.CreateInstance(typeof(TResponse), answer);
            GameSparksServer.Deliver(() => callback?.Invoke(response));
        }
    }

    public class GSTypedResponse
    {
        public GSTypedResponse(GSData data)
        {
            BaseData = data;
        }

        public GSData BaseData { get; }

        public bool HasErrors => BaseData.ContainsKey("error");

        public GSData Errors => BaseData.GetGSData("error");

        public GSData ScriptData => BaseData.GetGSData("scriptData");

        public string JSONString => BaseData.JSON;
    }
}

namespace GameSparks.Platforms
{
    // Only named as base interfaces by src/_Project/Scripts/ManagerOffice/EntityManager/IControlled*.cs.
    public interface IGameSparksWebSocket { }

    public interface IGameSparksTimer { }
}
