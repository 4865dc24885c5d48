/*
 * Holds the player's save game and moves it between memory, a local JSON file and the cloud. All
 * serialization goes through SaveGameRawData, which SerializeData fills from SaveGame and
 * Deserialize reads back. Local saves write the JSON to a per-user file and record its SHA-1 in
 * PlayerPrefs, so LoadFromFile can tell whether the file changed since then. Cloud loads come
 * either from a LOADGAME event, whose player data fields override the parsed save, or from an
 * uploaded file fetched by upload ID, which also deletes the local file.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UniRx;
using Newtonsoft.Json;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;


public class PlayerCloudData : BaseRequest
{
	readonly JsonSerializerSettings _serializerSettings;
	readonly Cloud.ICloudLoadSaveService _cloudLoadSaveService;
	readonly string _versionString;
	/// <summary>
	/// Created once and reused, so every LoadNew call returns the same subject, and subscribers
	/// from earlier calls also see later completions.
	/// </summary>
	readonly Subject<Unit> _newLoadSubject;
	readonly Subject<Unit> _newSaveSubject;
	
	public PlayerCloudData(Cloud.ICloudLoadSaveService cloudLoadSaveService, JsonSerializerSettings settings)
	{
		_newLoadSubject = new Subject<Unit>();
		_newSaveSubject = new Subject<Unit>();
		_serializerSettings = settings;
		_cloudLoadSaveService = cloudLoadSaveService;
		_versionString = AppVersionHelper.GetFullAppVersion();

		// A fresh save stamped with the running version is used until a load replaces it.
		SecondsPassedSinceSave = 0;
		SaveGame = new SaveGameV1();
		SaveGame.ClientVersion = _versionString;
		PersistedWithVersion = _versionString;
	}

	public SaveGameV1 SaveGame { get; private set; }
	public string SaveGameRawData { get; private set; }
	public double SecondsPassedSinceSave { get; private set; }
	public string PersistedWithVersion { get; private set; }

	string UserID {get{return _cloudLoadSaveService.UserID;}}

	public IObservable<Unit> Load()
	{
        // The response goes to BaseRequest.OnLoadResponseCallback, which runs OnLoadedSuccess
        // below and then signals the subject returned next.
        new LogEventRequest().SetEventKey("LOADGAME").Send(OnLoadResponseCallback);
		return GetLoadSubject();
	}

	public IObservable<Unit> LoadNew(string uploadId) {
            Debug.Log("Loading save with uploadId " + uploadId);
            // Two steps: the server gives the upload's URL, then the file is downloaded from it;
            // the subject fires only after the download completes.
            new GetUploadedRequest().SetUploadId(uploadId).Send((GetUploadedResponse response) => {
                ObservableWWW.Get(response.Url).Take(1).Subscribe(data => {
                    SaveGameRawData = data;
                    Deserialize();
                    // The raw text is cleared after parsing, and the local file is deleted before
                    // subscribers are notified.
                    SaveGameRawData = null;

                    File.Delete(GetSaveFilePath());
                    _newLoadSubject.OnNext(Unit.Default);
                });
            });
            return _newLoadSubject;
	}

	public IObservable<Unit> Save(bool important = false)
	{
		// Stamps the current version before serializing, so the uploaded JSON records which client
		// wrote it.
		SaveGame.ClientVersion = _versionString;
		SerializeData();
		var encoder = Encoding.UTF8;
		// The server returns an upload URL, and the JSON is posted to it as a form file named
		// savegame.json; the important flag travels in the request data.
		new GetUploadUrlRequest().SetUploadData(new GSRequestData().AddBoolean("important", important)).Send((GetUploadUrlResponse response) => {
			WWWForm form = new WWWForm();
			form.AddBinaryData("file", encoder.GetBytes(SaveGameRawData), "savegame.json", "application/json");
			ObservableWWW.Post(response.Url, form).Take(1).Subscribe(x => {
				Debug.Log("Sucessful server saved");
				_newSaveSubject.OnNext(Unit.Default);
			});
		});
		return _newSaveSubject;
	}

	public bool HasSaveFile()
	{
		var path = GetSaveFilePath();

		return File.Exists(path);
	}

	public IObservable<bool> LoadFromFile()
	{
		var path = GetSaveFilePath();
		// The expected hash is read here on the calling thread, because only the file read and
		// hashing run inside Observable.Start.
		var recordedHashValue = PlayerPrefs.GetString(UserID + "SAVEHASH");

		// Yields true when the file's hex SHA-1 matches the hash stored by SaveHash, and false
		// when none was stored (empty string). SaveGameRawData is filled but not parsed, so
		// Deserialize must be called to update SaveGame.
		return Observable.Start(() => File.ReadAllText(path)).Select(data => {
			SaveGameRawData = data;
			byte[] rawData = Encoding.ASCII.GetBytes(data);
			SHA1Managed sha1 = new SHA1Managed();
			string actualHash = sha1.ComputeHash(rawData).ToHex();
			return recordedHashValue.Equals(actualHash);
		});
	}

	// allows us to keep track if something weird happened on our previous game session
	public void SaveToFile()
	{
		// PreSave runs before serializing so its changes are in the written JSON.
		SaveGame.PreSave();
		var path = GetSaveFilePath();
		SerializeData();
		File.WriteAllText(path, SaveGameRawData);
		// The hash comes from the exact string written, which is what LoadFromFile recomputes.
		var hash = HashData(SaveGameRawData);
		SaveHash(hash);

		Debug.Log("Local persist to " + path);
	}

	public IObservable<Unit> SaveToFileOnThread()
	{
		SaveGame.PreSave();
		var path = GetSaveFilePath();
		SerializeData();
		// The string is captured before going to the background thread, so the write uses this
		// snapshot even if SaveGameRawData is reassigned.
		var data = SaveGameRawData;
		return Observable.Start(() => {
			File.WriteAllText(path, data);
			return HashData(data);
		}).ObserveOnMainThread().Select(hash => {
			SaveHash(hash);
			Debug.Log("Local persist to " + path);
			return Unit.Default;
		});
	}

	public void Deserialize()
	{
		SaveGame = JsonConvert.DeserializeObject<SaveGameV1>(SaveGameRawData, _serializerSettings);
		// Taken from the loaded save itself; OnLoadedSuccess then overwrites it with the server's
		// "version".
		PersistedWithVersion = SaveGame.ClientVersion;
	}

	public void CalculateSecondsPassedSinceSave(DateTime currentServerTime)
	{
		// Example: a save made at 12:00:00 server time and a current time of 12:01:30 give 90; a
		// current time earlier than the save gives a negative value.
		SecondsPassedSinceSave = (currentServerTime - SaveGame.ServerTime).TotalSeconds;
	}

	public void SerializeData()
	{
		SaveGameRawData = JsonConvert.SerializeObject(SaveGame, _serializerSettings);
	}

	protected override void OnLoadedSuccess(GSTypedResponse response)
	{
		LogEventResponse logEventResponse = (LogEventResponse)response;

		var scriptData = logEventResponse.ScriptData;
		SaveGameRawData = scriptData.GetString("saveGame");
		Deserialize();
		PersistedWithVersion = scriptData.GetString("version");
		// Fallback if there is no cloud save load the info from host
		GSData data = scriptData.GetGSData("playerData");
		// Each field present in playerData overrides the value just parsed from the save; absent
		// fields keep the parsed value.
		int? level = data.GetInt("Level");
		if (level.HasValue) {
			SaveGame.Level.Value = level.Value;
		}

		var exp = data.GetInt("XP");
		if (exp.HasValue) {
			SaveGame.Experience.Value = exp.Value;
		}

		var progress = data.GetInt("TutorialProgress");
		if (progress.HasValue) {
			SaveGame.TutorialProgress.Value = progress.Value;
		}

		var coins = data.GetLong("Coins");
		if (coins.HasValue) {
			SaveGame.Coins.Value = coins.Value;
		}

		var gems = data.GetInt("Gems");
		if (gems.HasValue) {
			SaveGame.Gems.Value = gems.Value;
		}

		var crowns = data.GetInt("Crowns");
		if (crowns.HasValue) {
			SaveGame.Crowns.Value = crowns.Value;
		}

		var prestige = data.GetInt("Prestige");
		if (prestige.HasValue) {
			SaveGame.Prestige.Value = prestige.Value;
		}

		var totalSpeedUps = data.GetInt("TotalSpeedUps");
		if (totalSpeedUps.HasValue) {
			SaveGame.TotalSpeedUps.Value = totalSpeedUps.Value;
		}

		var prestigePool = data.GetFloat("PrestigePool");
		if (prestigePool.HasValue) {
			SaveGame.PrestigePool.Value = prestigePool.Value;
		}

		var totalTime = data.GetFloat("TimeSinceGameStart");
		if (totalTime.HasValue) {
			SaveGame.TimeSinceGameStart.Value = totalTime.Value;
		}
	}

	protected override void OnSavedSuccess(GSTypedResponse response)
	{
        File.Delete(GetSaveFilePath());
	}

	string GetSaveFilePath()
	{
		// One file per user ID under the persistent data path, e.g. user "abc" gives
		// abc_save.json.
		var path = Path.Combine(Application.persistentDataPath, UserID + "_save.json");
		return path;
	}

	string HashData(string data)
	{
		byte[] rawData = Encoding.ASCII.GetBytes(data);
		SHA1Managed sha1 = new SHA1Managed();
		byte[] hashData = sha1.ComputeHash(rawData);
		return hashData.ToHex();
	}

	void SaveHash(string hash)
	{
		// The key is per user, like the file name, and PlayerPrefs.Save writes it to disk at once.
		PlayerPrefs.SetString(UserID + "SAVEHASH", hash);
		PlayerPrefs.Save();
	}
}
