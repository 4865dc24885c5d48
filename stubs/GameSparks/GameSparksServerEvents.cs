// Stand-in for the game's GameSparks cloud-code events (LogEventRequest keys) and the UPDATE_COMPETITION push, computed from the server's state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.Api.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    internal static partial class GameSparksServer
    {
        private static Dictionary<string, object> LogEvent(GSData request)
        {
            string key = request.GetString("eventKey");
            switch (key)
            {
                case "GET_SERVER_TIME":
                    return Script(new Dictionary<string, object> { { "time", NowMs } });
                case "VERSION_CHECK":
                    return Script(new Dictionary<string, object> { { "versionCheck", CompareVersions(request.GetString("APP_VERSION"), Data.AppVersion) >= 0 } });
            }
            Account account = CurrentAccount;
            if (account == null) return NotAuthenticated();
            switch (key)
            {
                case "LOADGAME": return LoadGame(account);
                case "HAS_SAVEGAME": return HasSaveGame(account);
                case "COMPETITIONS_GET": return GetCompetitions(account, request.GetInt("LEVEL") ?? 1);
                case "COMPETITIONS_JOIN": return JoinCompetition(account, request.GetGSData("COMP"));
                case "COMPETITION_GET_RESULT": return GetCompetitionResult(account, request.GetString("ID"));
                default: return Error("eventKey", "INVALID");
            }
        }

        // ---- saves ----

        private static Dictionary<string, object> LoadGame(Account account)
        {
            Upload save = LastSave(account);
            if (save == null) return Error("error", "NO_SAVEGAME");
            string text = File.ReadAllText(UploadPath(save.UploadId));
            string version = null;
            try { version = JObject.Parse(text)["ClientVersion"]?.ToString(); }
            catch (JsonException) { }
            return Script(new Dictionary<string, object>
            {
                { "saveGame", text },
                { "version", version },
                { "playerData", new Dictionary<string, object>() } // the server keeps no player fields beside the saves
            });
        }

        private static Dictionary<string, object> HasSaveGame(Account account)
        {
            Upload save = LastSave(account);
            if (save == null) return Script(new Dictionary<string, object> { { "hasSave", false } });
            return Script(new Dictionary<string, object>
            {
                { "lastSaveGame", new Dictionary<string, object> { { "id", save.UploadId }, { "ts", save.Time } } }
            });
        }

        private static int CompareVersions(string a, string b)
        {
            if (a == null || b == null) return a == null ? -1 : 1;
            int[] x = VersionParts(a), y = VersionParts(b);
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int c = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
                if (c != 0) return c;
            }
            return 0;
        }

        private static int[] VersionParts(string version)
        {
            return version.Split(' ')[0].Split('.').Select(p => int.TryParse(new string(p.TakeWhile(char.IsDigit).ToArray()), out int n) ? n : 0).ToArray();
        }

        // ---- competitions: each one in server.json runs in back-to-back rounds of DurationMinutes; a round's id is "<id>#<round>" ----

        private static long Round(CompetitionDefinition competition, DateTime time)
        {
            return (long)Math.Floor(new DateTimeOffset(time).ToUnixTimeSeconds() / (competition.DurationMinutes * 60.0));
        }

        private static DateTime RoundEnd(CompetitionDefinition competition, long round)
        {
            return DateTimeOffset.FromUnixTimeSeconds((round + 1) * competition.DurationMinutes * 60L).UtcDateTime;
        }

        private static string RoundId(CompetitionDefinition competition, long round) => competition.Id + "#" + round;

        private static bool TryParseRound(string roundId, out CompetitionDefinition competition, out long round)
        {
            competition = null;
            round = 0;
            int cut = roundId == null ? -1 : roundId.LastIndexOf('#');
            if (cut < 0 || !long.TryParse(roundId.Substring(cut + 1), out round)) return false;
            string id = roundId.Substring(0, cut);
            competition = Data.Competitions.FirstOrDefault(c => c.Id == id);
            return competition != null;
        }

        // The running round of each competition open at that level, then any ended round the player joined and has not seen the result of.
        private static Dictionary<string, object> GetCompetitions(Account account, int level)
        {
            var list = new List<object>();
            foreach (CompetitionDefinition competition in Data.Competitions.Where(c => c.MinLevel <= level))
            {
                long round = Round(competition, Now);
                list.Add(CompetitionInfo(account, competition, round));
            }
            foreach (Entry entry in Store.Entries.Where(e => e.UserId == account.UserId && !account.ResultsSeen.Contains(e.CompetitionId)).ToList())
            {
                if (TryParseRound(entry.CompetitionId, out CompetitionDefinition competition, out long round) && round < Round(competition, Now))
                {
                    list.Add(CompetitionInfo(account, competition, round));
                }
            }
            return Script(new Dictionary<string, object> { { "competitions", list } });
        }

        private static Dictionary<string, object> CompetitionInfo(Account account, CompetitionDefinition competition, long round)
        {
            string id = RoundId(competition, round);
            Entry entry = Store.Entries.FirstOrDefault(e => e.CompetitionId == id && e.UserId == account.UserId);
            // endTime is written in the device's clock: the device's now plus the time the server's clock has left.
            DateTime end = DateTime.Now + (RoundEnd(competition, round) - Now);
            var info = new Dictionary<string, object>
            {
                { "id", id },
                { "type", competition.Type },
                { "equipment", competition.Equipment },
                { "endTime", end.ToString("o") },
                { "playAttempts", entry != null ? entry.PlayAttempts : competition.PlayAttempts },
                { "purchasedAttempts", entry != null ? entry.PurchasedAttempts : 0L },
                { "result", entry != null ? entry.Result : 0L }
            };
            if (entry != null) info["regularName"] = entry.RegularName;
            return info;
        }

        // Join, bought attempts and new results all come here; the player's entry keeps their best result.
        private static Dictionary<string, object> JoinCompetition(Account account, GSData comp)
        {
            if (comp == null) return Error("error", "COMP_REQUIRED");
            string id = comp.GetString("id");
            if (!TryParseRound(id, out CompetitionDefinition competition, out long round) || round > Round(competition, Now)) return Error("error", "UNKNOWN_COMPETITION");
            if (round < Round(competition, Now)) return Error("error", "COMPETITION_ENDED");
            Entry entry = Store.Entries.FirstOrDefault(e => e.CompetitionId == id && e.UserId == account.UserId);
            if (entry == null)
            {
                entry = new Entry { CompetitionId = id, UserId = account.UserId };
                Store.Entries.Add(entry);
            }
            entry.RegularName = comp.GetString("regularName");
            entry.Result = Math.Max(entry.Result, comp.GetLong("result") ?? 0);
            entry.PlayAttempts = comp.GetLong("playAttempts") ?? entry.PlayAttempts;
            entry.PurchasedAttempts = comp.GetLong("purchasedAttempts") ?? entry.PurchasedAttempts;
            return Script(new Dictionary<string, object>());
        }

        // Every player's entry in that round and the round's rivals from server.json, best result first.
        private static Dictionary<string, object> GetCompetitionResult(Account account, string id)
        {
            if (!TryParseRound(id, out CompetitionDefinition competition, out long round)) return Error("error", "UNKNOWN_COMPETITION");
            var ranking = competition.Rivals
                .Select(r => new { r.DisplayName, r.RegularName, r.Result, Own = false })
                .Concat(Store.Entries.Where(e => e.CompetitionId == id).Select(e => new
                {
                    DisplayName = Store.Accounts.FirstOrDefault(a => a.UserId == e.UserId)?.DisplayName,
                    e.RegularName,
                    e.Result,
                    Own = e.UserId == account.UserId
                }))
                .OrderByDescending(p => p.Result)
                .Select(p => (object)new Dictionary<string, object>
                {
                    { "displayName", p.DisplayName },
                    { "regularName", p.RegularName },
                    { "result", p.Result },
                    { "ownResult", p.Own }
                })
                .ToList();
            if (!account.ResultsSeen.Contains(id)) account.ResultsSeen.Add(id);
            return Script(new Dictionary<string, object> { { "ranking", ranking } });
        }

        // A new round of any competition starting tells the signed-in player to reload the competitions.
        private static void PushCompetitionUpdates()
        {
            if (_data == null || _state?.CurrentUserId == null) return;
            bool changed = false;
            foreach (CompetitionDefinition competition in _data.Competitions)
            {
                long round = Round(competition, Now);
                if (_rounds[competition.Id] == round) continue;
                _rounds[competition.Id] = round;
                changed = true;
            }
            if (changed) ScriptMessage.Raise(new ScriptMessage("UPDATE_COMPETITION", "message" + ++_messageCount));
        }
    }
}
