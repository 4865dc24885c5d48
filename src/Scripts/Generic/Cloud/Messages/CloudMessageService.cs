/*
 * Routes GameSparks script messages to callbacks keyed by ext code. Init hooks the static
 * ScriptMessage listener and Destroy unhooks it, so registered callbacks run only between those
 * two calls.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Messages;
using UnityEngine;

namespace Cloud
{
	public class CloudMessageService : ICloudMessageService, IInitializable, IDestroyable, IService
	{
		private readonly Dictionary<string, Action<ScriptMessage>> _callbacks;
		
		public CloudMessageService()
		{
			_callbacks = new Dictionary<string, Action<ScriptMessage>>();	
		}
		
		public void Init()
		{
			ScriptMessage.Listener += OnScriptMessageReceived;
		}

		public void Destroy()
		{
			ScriptMessage.Listener -= OnScriptMessageReceived;
		}

		public void RegisterForMessage(string extCode, Action<ScriptMessage> callback)
		{
			// Dictionary.Add throws when the ext code is already registered, so each code holds
			// one callback. Unregister a code before registering it again.
			_callbacks.Add(extCode, callback);
		}

		public void UnregisterForMessage(string extCode)
		{
			// Removing a code that was never registered does nothing.
			_callbacks.Remove(extCode);
		}
		
		void OnScriptMessageReceived(ScriptMessage scriptMessage) 
		{
			Debug.LogFormat("### Received message. ExtCode {0} MessageId {1}", scriptMessage.ExtCode, scriptMessage.MessageId);
			// Messages whose ext code has no callback are logged above and then dropped.
			if (_callbacks.ContainsKey(scriptMessage.ExtCode))
			{
				_callbacks[scriptMessage.ExtCode].Invoke(scriptMessage);
			}
		}
	}
}
