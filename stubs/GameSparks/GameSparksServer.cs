// Stand-in for the game's GameSparks back end: an in-process server answering from its state (persistentDataPath/gamesparks.json) and its configuration (GameSparks/server.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks.Core
{
    internal static partial class GameSparksServer
    {
        private static readonly List<Action> Due = new List<Action>();
        private static DateTime _clockStart = DateTime.UtcNow;
        private static double _elapsed;
        private static State _state;
        private static string _statePath;
        private static ServerData _data;
        private static Dictionary<string, long> _rounds;
        private static int _messageCount;

        static GameSparksServer()
        {
            Engine.Updated += OnFrame;
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (_state != null && File.Exists(_statePath)) SaveState(); };
        }

        internal static string CurrentUserId => Store.CurrentUserId;

        /// <summary>The server's clock: the wall clock when the server was first used (never behind the last time it answered at), then advanced by the engine's frames.</summary>
        private static DateTime Now => _clockStart.AddSeconds(_elapsed);

        private static long NowMs => new DateTimeOffset(Now).ToUnixTimeMilliseconds();

        internal static void Deliver(Action callback) => Due.Add(callback);

        internal static GSData Handle(string type, IDictionary<string, object> data)
        {
            var request = new GSData(data);
            Dictionary<string, object> answer;
            switch (type)
            {
                case "DeviceAuthenticationRequest": answer = DeviceAuthentication(request); break;
                case "AuthenticationRequest": answer = Authentication(request); break;
                case "RegistrationRequest": answer = Registration(request); break;
                case "FacebookConnectRequest": answer = Error("accessToken", "NOTAUTHORIZED"); break; // no Facebook token can be issued or checked here
                case "AccountDetailsRequest": answer = AccountDetails(); break;
                case "LogEventRequest": answer = LogEvent(request); break;
                case "ListVirtualGoodsRequest": answer = ListVirtualGoods(); break;
                case "GooglePlayBuyGoodsRequest": answer = GooglePlayBuyGoods(request); break;
                case "GetUploadUrlRequest": answer = GetUploadUrl(request); break;
                case "GetUploadedRequest": answer = GetUploaded(request); break;
                default: answer = Error("@class", "UNKNOWN"); break;
            }
            SaveState();
            return new GSData(GSData.Copy(answer));
        }

        private static void OnFrame()
        {
            _elapsed += Time.unscaledDeltaTime;
            List<Action> due = Due.ToList();
            Due.Clear();
            foreach (Action callback in due)
            {
                try { callback(); }
                catch (Exception e) { Engine.Report(e); }
            }
            PushCompetitionUpdates();
        }

        // ---- accounts ----

        private static Dictionary<string, object> DeviceAuthentication(GSData request)
        {
            string deviceId = request.GetString("deviceId");
            if (string.IsNullOrEmpty(deviceId)) return Error("deviceId", "REQUIRED");
            Account account = Store.Accounts.FirstOrDefault(a => a.DeviceId == deviceId);
            bool isNew = account == null;
            if (isNew)
            {
                account = NewAccount(request.GetString("displayName"));
                account.DeviceId = deviceId;
            }
            return SignIn(account, isNew);
        }

        private static Dictionary<string, object> Authentication(GSData request)
        {
            string userName = request.GetString("userName");
            Account account = Store.Accounts.FirstOrDefault(a => a.UserName != null && a.UserName == userName);
            if (account == null || account.PasswordHash != Hash(account.UserId, request.GetString("password")))
            {
                return Error("DETAILS", "UNRECOGNISED");
            }
            return SignIn(account, false);
        }

        // A guest (device-only) player who registers keeps their account; anyone else gets a new account.
        private static Dictionary<string, object> Registration(GSData request)
        {
            string userName = request.GetString("userName");
            string password = request.GetString("password");
            if (string.IsNullOrEmpty(userName)) return Error("USERNAME", "REQUIRED");
            if (string.IsNullOrEmpty(password)) return Error("PASSWORD", "REQUIRED");
            if (Store.Accounts.Any(a => a.UserName == userName)) return Error("USERNAME", "TAKEN");
            string displayName = string.IsNullOrEmpty(request.GetString("displayName")) ? userName : request.GetString("displayName");
            Account account = CurrentAccount;
            bool isNew = account == null || account.UserName != null;
            if (isNew) account = NewAccount(displayName);
            account.UserName = userName;
            account.DisplayName = displayName;
            account.PasswordHash = Hash(account.UserId, password);
            return SignIn(account, isNew);
        }

        private static Dictionary<string, object> AccountDetails()
        {
            Account account = CurrentAccount;
            if (account == null) return NotAuthenticated();
            // The reply carries only userId, displayName and externalIds; GameSparks'
            // AccountDetailsResponse also reports the player's currencies and virtual goods, so
            // the Currency2 that GooglePlayBuyGoods adds is never returned here.
            return new Dictionary<string, object>
            {
                { "userId", account.UserId },
                { "displayName", account.DisplayName },
                { "externalIds", new Dictionary<string, object>() } // only Facebook would add one ("FB"), and it never signs in here
            };
        }

        private static Account NewAccount(string displayName)
        {
            var account = new Account { UserId = "player" + Store.NextId++, DisplayName = displayName };
            Store.Accounts.Add(account);
            return account;
        }

        private static Dictionary<string, object> SignIn(Account account, bool isNew)
        {
            Store.CurrentUserId = account.UserId;
            return new Dictionary<string, object>
            {
                { "userId", account.UserId },
                { "displayName", account.DisplayName },
                { "newPlayer", isNew }
            };
        }

        private static Account CurrentAccount => Store.Accounts.FirstOrDefault(a => a.UserId == Store.CurrentUserId);

        private static string Hash(string salt, string password)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(salt + ":" + (password ?? "")));
            return Convert.ToHexString(hash);
        }

        // ---- uploads (cloud saves) ----

        private static string UploadPath(string uploadId) => Path.Combine(Application.persistentDataPath, "gamesparks-uploads", uploadId);

        private static string FileUrl(string path) => new Uri(path).AbsoluteUri;

        private static Dictionary<string, object> GetUploadUrl(GSData request)
        {
            Account account = CurrentAccount;
            if (account == null) return NotAuthenticated();
            var upload = new Upload
            {
                UploadId = "upload" + Store.NextId++,
                UserId = account.UserId,
                UploadData = request.GetGSData("uploadData")?.BaseData.ToDictionary(kv => kv.Key, kv => kv.Value),
                Time = NowMs
            };
            Store.Uploads.Add(upload);
            string path = UploadPath(upload.UploadId);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The url is a file: URI for a local path under persistentDataPath/gamesparks-uploads,
            // where GameSparks gives a web address to upload to; the upload id is created and
            // stored at once, and GetUploaded and LastSave treat it as uploaded only after a file
            // exists at that path.
            return new Dictionary<string, object> { { "url", FileUrl(path) } };
        }

        private static Dictionary<string, object> GetUploaded(GSData request)
        {
            Upload upload = Store.Uploads.FirstOrDefault(u => u.UploadId == request.GetString("uploadId"));
            if (upload == null || !File.Exists(UploadPath(upload.UploadId))) return Error("uploadId", "INVALID");
            return new Dictionary<string, object> { { "url", FileUrl(UploadPath(upload.UploadId)) } };
        }

        // The player's newest upload whose file was written.
        private static Upload LastSave(Account account)
        {
            return Store.Uploads.Where(u => u.UserId == account.UserId && File.Exists(UploadPath(u.UploadId))).LastOrDefault();
        }

        // ---- virtual goods ----

        private static Dictionary<string, object> ListVirtualGoods()
        {
            return new Dictionary<string, object>
            {
                { "virtualGoods", Data.VirtualGoods.Select(g => (object)new Dictionary<string, object>
                    {
                        { "shortCode", g.ShortCode },
                        { "googlePlayProductId", g.GooglePlayProductId },
                        { "currency2Cost", g.Currency2Cost }
                    }).ToList() },
                { "scriptData", new Dictionary<string, object> { { "bonuses", Data.VirtualGoods.ToDictionary(g => g.ShortCode, g => (object)g.Bonus) } } }
            };
        }

        // Accepts only a receipt the store stand-in issued for a paid purchase, once, and grants that good's gems.
        private static Dictionary<string, object> GooglePlayBuyGoods(GSData request)
        {
            Account account = CurrentAccount;
            if (account == null) return NotAuthenticated();
            string signedData = request.GetString("signedData");
            string productId = null;
            try { productId = JObject.Parse(signedData ?? "")["productId"]?.ToString(); }
            catch (JsonException) { }
            VirtualGood good = Data.VirtualGoods.FirstOrDefault(g => g.GooglePlayProductId == productId);
            if (good == null) return Error("verificationError", "UNKNOWN_PRODUCT");
            if (!UnityEngine.Purchasing.StoreReceipts.Redeem(signedData, request.GetString("signature"))) return Error("verificationError", "INVALID_RECEIPT");
            account.Currency2 += good.Currency2Cost;
            return new Dictionary<string, object> { { "currency2Added", good.Currency2Cost } };
        }

        // ---- helpers ----

        private static Dictionary<string, object> Error(string key, object value)
        {
            return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { key, value } } } };
        }

        private static Dictionary<string, object> NotAuthenticated() => Error("authentication", "NOTAUTHORIZED");

        private static Dictionary<string, object> Script(Dictionary<string, object> scriptData)
        {
            return new Dictionary<string, object> { { "scriptData", scriptData } };
        }

        private static State Store
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "gamesparks.json");
                if (path != _statePath)
                {
                    _statePath = path;
                    _state = File.Exists(path) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(path)) : new State();
                    if (_state.Time > NowMs) _clockStart = _clockStart.AddMilliseconds(_state.Time - NowMs);
                }
                return _state;
            }
        }

        private static void SaveState()
        {
            Store.Time = NowMs;
            File.WriteAllText(_statePath ?? Path.Combine(Application.persistentDataPath, "gamesparks.json"), JsonConvert.SerializeObject(Store, Formatting.Indented));
        }

        private static ServerData Data
        {
            get
            {
                if (_data == null)
                {
                    string path = Path.Combine(AppContext.BaseDirectory, "GameSparks", "server.json");
                    _data = JsonConvert.DeserializeObject<ServerData>(File.ReadAllText(path));
                    _rounds = _data.Competitions.ToDictionary(c => c.Id, c => Round(c, Now));
                }
                return _data;
            }
        }

        private sealed class State
        {
            public string CurrentUserId;
            public long NextId = 1;
            public long Time;
            public List<Account> Accounts = new List<Account>();
            public List<Upload> Uploads = new List<Upload>();
            public List<Entry> Entries = new List<Entry>();
        }

        private sealed class Account
        {
            public string UserId;
            public string DisplayName;
            public string DeviceId;
            public string UserName;
            public string PasswordHash;
            public long Currency2;
            public List<string> ResultsSeen = new List<string>();
        }

        private sealed class Upload
        {
            public string UploadId;
            public string UserId;
            public Dictionary<string, object> UploadData;
            public long Time;
        }

        private sealed class Entry
        {
            public string CompetitionId;
            public string UserId;
            public string RegularName;
            public long Result;
            public long PlayAttempts;
            public long PurchasedAttempts;
        }

        private sealed class ServerData
        {
            public string AppVersion;
            public List<VirtualGood> VirtualGoods = new List<VirtualGood>();
            public List<CompetitionDefinition> Competitions = new List<CompetitionDefinition>();
        }

        private sealed class VirtualGood
        {
            public string ShortCode;
            public string GooglePlayProductId;
            public long Currency2Cost;
            public long Bonus;
        }

        private sealed class CompetitionDefinition
        {
            public string Id;
            public string Type;
            public string Equipment;
            public int MinLevel = 1;
            public int DurationMinutes = 1440;
            public int PlayAttempts = 1;
            public List<Rival> Rivals = new List<Rival>();
        }

        private sealed class Rival
        {
            public string DisplayName;
            public string RegularName;
            public long Result;
        }
    }
}
