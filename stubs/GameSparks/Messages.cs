// Stand-in for GameSparks' script messages (GameSparks.Api.Messages): pushes from the in-process GameSparksServer.
using System;

namespace GameSparks.Api.Messages
{
    public class ScriptMessage
    {
        public static event Action<ScriptMessage> Listener;

        internal ScriptMessage(string extCode, string messageId)
        {
            ExtCode = extCode;
            MessageId = messageId;
        }

        public string ExtCode { get; }

        public string MessageId { get; }

        internal static void Raise(ScriptMessage message) => Listener?.Invoke(message);
    }
}
