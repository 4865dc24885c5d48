/*
 * Lets callers attach callbacks to GameSparks script messages by extension code, and detach them
 * again.
 */
using System;

namespace Cloud
{
    public interface ICloudMessageService : IService
    {
        void RegisterForMessage(string extCode, Action<GameSparks.Api.Messages.ScriptMessage> callback);
        void UnregisterForMessage(string extCode);
    }
}
