// Stand-in for the title's CloudScript on PlayFab's service: the functions the game runs through ExecuteCloudScript.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab
{
    public static partial class PlayFabBackend
    {
        static readonly string[] StatKeys = { "hp", "damage", "speed", "abilityPower" };
        static List<LogStatement> logs;

        /// <summary>Runs the function; what it throws becomes the result's Error, with no FunctionResult. A refusal of the
        /// server calls it makes (gems, ownership, level) answers through the error callback.</summary>
        internal static ExecuteCloudScriptResult RunCloudScript(Account a, ExecuteCloudScriptRequest r)
        {
            var result = new ExecuteCloudScriptResult { FunctionName = r.FunctionName, Logs = logs = new List<LogStatement>() };
            try
            {
                var p = JsonWrapper.DeserializeObject<JsonObject>(JsonWrapper.SerializeObject(r.FunctionParameter));
                object output;
                switch (r.FunctionName)
                {
                    case "CheckInQuests": output = CheckInQuests(a); break;
                    case "CheckInOneTimeQuests":
                        a.Achievements = a.Achievements ?? Config.Achievements.Select((d, i) => new Slot { Index = i, Enum = d.Enum }).ToList();
                        output = a.Achievements.ToDictionary(s => s.Index.ToString(), s => SlotJson(s, true));
                        break;
                    case "FinishSpecificQuest": case "UpdateSpecificQuestData": case "ClaimSpecificQuest":
                    case "FinishSpecificOneTimeQuest": case "UpdateSpecificOneTimeQuestData": case "ClaimSpecificOneTimeQuest":
                        output = Progress(a, r.FunctionName, p); break;
                    case "GameFinished":
                        Log("Game finished: " + p["result"]);
                        output = new { result = p["result"] };
                        break;
                    case "GetTankUpgrade":
                        output = new
                        {
                            tanks = Tanks(a).Select((t, i) => new
                            {
                                index = i, tankUpgradeLevel = t.Level,
                                stats = t.Stats.ToDictionary(kv => kv.Key, kv => new { upgradeLevel = kv.Value.Level, timeStamps = kv.Value.TimeStamps })
                            })
                        };
                        break;
                    case "UpgradeTank": output = UpgradeTank(a, int.Parse(p["t"].ToString()), p["s"].ToString()); break;
                    default: throw new MissingMethodException("No CloudScript function named " + r.FunctionName);
                }
                result.FunctionResult = JsonWrapper.DeserializeObject<object>(JsonWrapper.SerializeObject(output));
            }
            catch (Exception e) when (!(e is PlayFabException))
            {
                result.Error = new ScriptExecutionError { Error = "JavascriptException", Message = e.Message };
            }
            return result;
        }

        static void Log(string message) => logs.Add(new LogStatement { Level = "Info", Message = message });
        static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        static object SlotJson(Slot s, bool achievement) =>
            achievement ? (object)new { s.Index, s.Counter, s.Completed, s.Claimed, s.Enum } : new { s.Index, s.Counter, s.Completed, s.Enum };

        #region Quests and achievements
        /// <summary>Fills the empty and claimed slots, and sets the next time once NextQuestTime has passed. The client checks in at the
        /// start and when that time comes; it has no claimed flag for quests and keeps Index as the list position, so every slot is listed
        /// and none as claimed (that would show as finished and claimable again).</summary>
        static object CheckInQuests(Account a)
        {
            a.Quests = a.Quests ?? new List<Slot>();
            for (int i = 0; i < Config.QuestSlots; i++)
                if (i >= a.Quests.Count || a.Quests[i].Claimed)
                {
                    var quest = new Slot { Index = i, Enum = Config.Quests[a.QuestsIssued++ % Config.Quests.Count].Enum };
                    if (i < a.Quests.Count) a.Quests[i] = quest; else a.Quests.Add(quest);
                }
            if (Now >= a.NextQuestTime) a.NextQuestTime = Now + Config.QuestIntervalMinutes * 60000L;
            return new Dictionary<string, object>
            {
                ["NextQuestTracker"] = a.NextQuestTime,
                ["QuestSlotTracker"] = a.Quests.ToDictionary(s => s.Index.ToString(), s => SlotJson(s, false))
            };
        }

        /// <summary>Update sets the counter, Finish completes the slot, Claim marks a completed slot claimed (once); the client credits the reward.</summary>
        static object Progress(Account a, string function, JsonObject p)
        {
            bool achievement = function.Contains("OneTime");
            var slots = (achievement ? a.Achievements : a.Quests) ?? new List<Slot>();
            int index = int.Parse(p[function.StartsWith("Update") ? "i" : "index"].ToString());
            if (index < 0 || index >= slots.Count) throw new ArgumentException("No slot " + index);
            var s = slots[index];
            int max = (achievement ? Config.Achievements : Config.Quests).Find(d => d.Enum == s.Enum).MaxCounter;
            if (function.StartsWith("Claim"))
            {
                if (!s.Completed || s.Claimed) throw new InvalidOperationException("Slot " + index + " has no reward to claim");
                s.Claimed = true;
            }
            else if (!s.Completed && function.StartsWith("Finish")) { s.Completed = true; s.Counter = max; }
            else if (!s.Completed) s.Counter = Math.Min(int.Parse(p["k"].ToString()), max);
            return SlotJson(s, achievement);
        }
        #endregion

        #region Tank upgrades
        /// <summary>One entry for each tank of the catalog, by its index.</summary>
        static List<TankUpgrade> Tanks(Account a)
        {
            a.Tanks = a.Tanks ?? new List<TankUpgrade>();
            while (a.Tanks.Count < Config.Catalog.Count(c => c.ItemClass == "Tank"))
                a.Tanks.Add(new TankUpgrade { Stats = StatKeys.ToDictionary(k => k, k => new StatUpgrade()) });
            return a.Tanks;
        }

        /// <summary>For an owned tank below the level limits: takes min(base * multiplier^level, max) "TC", rounded up.</summary>
        static object UpgradeTank(Account a, int tank, string stat)
        {
            var costs = Config.Upgrades;
            var t = Tanks(a)[tank];
            if (!t.Stats.TryGetValue(stat, out var s)) throw new ArgumentException("Unknown stat " + stat);
            if (!a.Inventory.Exists(i => i.ItemClass == "Tank" && JsonWrapper.DeserializeObject<JsonObject>(Item(i.ItemId).CustomData)["index"].ToString() == tank.ToString()))
                throw Fail(PlayFabErrorCode.InvalidParams, "Tank " + tank + " is not owned");
            if (t.Level >= costs.MaxTankLevel || s.Level >= costs.MaxStatLevel) throw Fail(PlayFabErrorCode.InvalidParams, "Tank " + tank + " " + stat + " is at its maximum level");
            int cost = (int)Math.Ceiling(Math.Min(costs.BaseCost * Math.Pow(costs.Multiplier, t.Level), costs.MaxCost));
            Pay(a, "TC", cost);
            t.Level++;
            s.Level++;
            s.TimeStamps.Add(DateTime.UtcNow.ToString("o"));
            Log("Tank " + tank + " " + stat + " upgraded to " + s.Level + " for " + cost + " TC");
            return new { t = tank, s = stat, cost, balance = Balance(a, "TC") };
        }
        #endregion
    }
}
