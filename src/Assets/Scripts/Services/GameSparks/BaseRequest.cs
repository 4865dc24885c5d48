/*
 * Base for cloud requests that report completion through a Subject. A subclass's load or save
 * method creates a subject with GetLoadSubject or GetSaveSubject and passes OnLoadResponseCallback
 * or OnSaveResponseCallback as the response handler. The callback sets Error on failure, runs the
 * matching virtual hook, and then pushes one Unit either way. Subscribers must therefore check
 * Error rather than expect OnError.
 */
using UnityEngine;
using UniRx;

public class BaseRequest
{
	protected Subject<Unit> _loadSubject;
	protected Subject<Unit> _saveSubject;
	public string Error { get; protected set; }

	protected Subject<Unit> GetLoadSubject()
	{
		// Replaces any earlier subject, so a response is delivered to whoever subscribed to the
		// most recent call.
		return _loadSubject = new Subject<Unit>();
	}

	protected Subject<Unit> GetSaveSubject()
	{
		return _saveSubject = new Subject<Unit>();
	}

	protected virtual void OnLoadedSuccess(GameSparks.Core.GSTypedResponse response)
	{
	}

	protected virtual void OnSavedSuccess(GameSparks.Core.GSTypedResponse response)
	{
	}

	protected virtual void OnLoadedFailed(GameSparks.Core.GSData error)
	{
	}

	protected void OnLoadResponseCallback(GameSparks.Core.GSTypedResponse response)
	{
		if (!response.HasErrors) {
			Debug.LogFormat("{0} successfully loaded.", GetType());
			OnLoadedSuccess(response);
		} else {
			Error = GetError(response.Errors);
			Debug.LogErrorFormat("Error loading {0} -> {1}", GetType(), response.JSONString);
			OnLoadedFailed(response.Errors);
		}

		_loadSubject.OnNext(Unit.Default);
	}

	protected void OnSaveResponseCallback(GameSparks.Core.GSTypedResponse response)
	{
		if (!response.HasErrors) {
			Debug.LogFormat("{0} successfully saved.", GetType());
			OnSavedSuccess(response);
		} else {
			// Save failures have no hook; only Error and the log record them.
			Error = GetError(response.Errors);
			Debug.LogErrorFormat("Error on request {0} -> {1}", GetType(), response.JSONString);
		}

		_saveSubject.OnNext(Unit.Default);
	}

	protected string GetError(GameSparks.Core.GSData data)
	{
		// Uses the server's "error" entry when present; otherwise the whole error data is turned
		// into a string.
		if (data.ContainsKey("error")) {
			return (string)data.BaseData["error"];
		}

		return data.xToString();
	}
}
