/*
 * Talks to PlayFab CloudScript for repeating quests, one-time quests kept in Achievements, match
 * results and tank upgrades, and folds the JSON replies into local state. Quest and achievement
 * requests pass a callback that casts FunctionResult to a JsonObject and hands it to a populate
 * method. That method matches entries by their Index field, copies server progress, fills display
 * fields from the preset of the same type and informs RewardsManager. Init fires three fetches
 * back to back, so their replies may arrive in any order. Quest replies end by rescheduling
 * notifications through PlayfabManager, and tank replies are written into TankManager before
 * PrepareUpgrade runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;
using System.Linq;
using PlayFab.Json;

/// <summary>
/// Serializable lets Unity store and show these public lists and flags as part of the object that
/// holds this handler.
/// </summary>
[System.Serializable]
public class CloudScriptHandler
{
	/// <summary>
	/// Local copy of repeating quests. The populate methods find entries by their Index field, but
	/// the claim path uses Index as the list position, so entry i should carry Index i.
	/// </summary>
	public List<QuestData> Quests;
	/// <summary>
	/// Templates keyed by type: the populate methods copy MaxCounter, Reward, title parts and Icon
	/// from the first preset whose Type matches, so each type the server can send needs an entry
	/// here.
	/// </summary>
	public List<QuestData> PresetQuestData;
	/// <summary>
	/// One-time quests, kept under the same Index rule as Quests: claims use Index as the list
	/// position.
	/// </summary>
	public List<AchievementData> Achievements;
	public List<AchievementData> PresetAchievementData;
	/// <summary>
	/// UTC time from the CheckInQuests reply, handed with HasMaximumQuests to PlayfabManager
	/// whenever notifications are rescheduled.
	/// </summary>
	public DateTime NextQuestTriggerTime;
	/// <summary>
	/// False from each GetQuestData call until PopulateAllQuests finishes; an error reply leaves it
	/// false.
	/// </summary>
	public bool ReceivedQuestData;
	/// <summary>
	/// When true as a CheckInQuests reply arrives, that reply plays the quest-received sound and
	/// clears the flag, so the sound plays once per setting.
	/// </summary>
	public bool ReceivingNewQuests;
	public List<NotifData> NotificationsData;

	/// <summary>
	/// Starts the quest, achievement and tank fetches without waiting; each callback updates its
	/// own data.
	/// </summary>
	public void Init()
	{
		GetQuestData ();
		GetAchievementData ();
		GetTankData ();
	}

	#region CheckInQuests FUNCTIONS
	public void GetQuestData()
	{
		var request = new ExecuteCloudScriptRequest
		{
			FunctionName = "CheckInQuests",
			GeneratePlayStreamEvent = true
		};
		// Cleared before sending so code polling it waits for this reply instead of seeing an
		// earlier one.
		this.ReceivedQuestData = false;
		PlayFabClientAPI.ExecuteCloudScript(request, OnRecievedQuestData, OnQuestDataError);
	}

	private void OnRecievedQuestData(ExecuteCloudScriptResult result)
	{
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
		JsonObject jsonResult = (JsonObject)result.FunctionResult;

		// Update Next trigger time
		string stringDateTimeUTC = jsonResult["NextQuestTracker"].ToString();
		double timeStamp = double.Parse(stringDateTimeUTC);
		// NextQuestTracker holds milliseconds since the Unix epoch as text; for example 3600000
		// becomes one hour past the epoch, in UTC.
		DateTime utcTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(timeStamp);
		// Played before the list is rebuilt.
		if (this.ReceivingNewQuests == true) {
			this.ReceivingNewQuests = false;
			Singleton<AudioManager>.Instance.PlayUIAudio(UISFXType.QuestRecieved);
		}
		// Stored before PopulateAllQuests because that method ends with ScheduleNotifications,
		// which reads this field.
		this.NextQuestTriggerTime = utcTime;
		PopulateAllQuests (jsonResult);
	}

	void ScheduleNotifications(){
		// Called after every quest list change, so the schedule always uses the latest quest state
		// and trigger time.
		Singleton<PlayfabManager>.Instance.ScheduleAllUTNotifications (HasMaximumQuests (), this.NextQuestTriggerTime);
	}

	private void OnQuestDataError(PlayFabError error)
	{
		Debug.Log(error.ErrorMessage);
	}

	/// <summary>
	/// For each incomplete quest of the given type, asks the server to finish it when one more step
	/// reaches MaxCounter, otherwise to store Counter + 1. Example: Counter 4 with MaxCounter 5
	/// gives 5 &gt;= 5, so FinishSpecificQuest; Counter 2 gives UpdateSpecificQuest with 3. The
	/// local Counter only changes when the reply is parsed, so two calls before a reply both send
	/// the same value.
	/// </summary>
	public void TriggerQuestCounter(QuestTypes type)
	{
		foreach (QuestData q in Quests) {
			if (q.Completed == true || q.Type != type) {
				continue;
			}else{ 
				if (q.Counter + 1 >= q.MaxCounter) {
					FinishSpecificQuest (q.Index);
				} else {
					UpdateSpecificQuest (q.Index, q.Counter + 1);
				}
			}
		}
	}

	/// <summary>
	/// Sends the quest's Index field, not its list position; the reply is merged by
	/// PopulateSpecificQuest, which also shows the toaster.
	/// </summary>
	public void FinishSpecificQuest(int questIndex)	
	{
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
			{
				FunctionName = "FinishSpecificQuest", // Arbitrary function name (must exist in your uploaded cloud.js file)
				FunctionParameter = new {index = questIndex}, // The parameter provided to your function
				GeneratePlayStreamEvent = true // Optional - Shows this event in PlayStream
			}, OnRecievedQuestCompleted, OnQuestDataError);
	}

	private void OnRecievedQuestCompleted(ExecuteCloudScriptResult result)
	{
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
		JsonObject jsonResult = (JsonObject)result.FunctionResult;

		// Update Quest Data.
		this.PopulateSpecificQuest(jsonResult);
	}

	/// <summary>
	/// The reply goes to DePopulateSpecificQuest, which credits the quest's Reward as quests
	/// currency.
	/// </summary>
	public void ClaimSpecificQuest(int questIndex)	
	{
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
			{
				FunctionName = "ClaimSpecificQuest", // Arbitrary function name (must exist in your uploaded cloud.js file)
				FunctionParameter = new {index = questIndex}, // The parameter provided to your function
				GeneratePlayStreamEvent = true // Optional - Shows this event in PlayStream
			}, OnRecievedQuestClaimed, OnQuestDataError);
	}

	private void OnRecievedQuestClaimed(ExecuteCloudScriptResult result)
	{
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
		JsonObject jsonResult = (JsonObject)result.FunctionResult;

		// Update Quest Data.
		this.DePopulateSpecificQuest(jsonResult);
	}

	/// <summary>
	/// Parameters go out as i (the quest Index) and k (the new counter); the reply is merged the
	/// same way as a finished quest.
	/// </summary>
	public void UpdateSpecificQuest(int index, int newCounter)	
	{
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
			{
				FunctionName = "UpdateSpecificQuestData", // Arbitrary function name (must exist in your uploaded cloud.js file)
				FunctionParameter = new {i = index, k = newCounter}, // The parameter provided to your function
				GeneratePlayStreamEvent = true // Optional - Shows this event in PlayStream
			}, OnRecievedSpecificQuest, OnQuestDataError);
	}

	private void OnRecievedSpecificQuest(ExecuteCloudScriptResult result)
	{
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
		JsonObject jsonResult = (JsonObject)result.FunctionResult;

		// Update Quest Data.
		this.PopulateSpecificQuest(jsonResult);
	}
	/// <summary>
	/// Reads QuestSlotTracker, an object whose values each carry Counter, Index, Completed and
	/// Enum; the keys are ignored. Entries already in Quests with the same Index are overwritten
	/// and passed to RewardsManager.UpdateQuestData, others are appended and passed to
	/// AddQuestToList. Quests missing from the reply stay in the list unchanged.
	/// </summary>
	private void PopulateAllQuests(JsonObject jsonResult)
	{
		JsonObject questJson = (JsonObject)jsonResult ["QuestSlotTracker"];

		// Parse quest data into the quests list
		foreach (KeyValuePair<string, object> jsonKVP in questJson) {
			JsonObject innerData = (JsonObject)jsonKVP.Value;
			int counter = int.Parse(innerData ["Counter"].ToString());
			int index = int.Parse(innerData ["Index"].ToString());
			// bool.Parse ignores case, so both "True" and "true" parse.
			bool isCompleted = bool.Parse(innerData ["Completed"].ToString());
			// Enum is an integer sent as text; the cast to QuestTypes does not check that the
			// value is a defined member.
			QuestTypes qType = (QuestTypes)int.Parse (innerData ["Enum"].ToString());

			int indexOfExisting = Quests.FindIndex (q => q.Index == index);
			if (indexOfExisting >= 0) {
				Quests [indexOfExisting].Type = qType;
				Quests [indexOfExisting].Counter = counter;
				Quests [indexOfExisting].Completed = isCompleted;

				// Display fields always come from the preset; only progress comes from the server.
				QuestData preset = PresetQuestData.Find (pqd => pqd.Type == qType);
				Quests[indexOfExisting].MaxCounter = preset.MaxCounter;
				Quests[indexOfExisting].Reward = preset.Reward;
				Quests[indexOfExisting].TitlePrefix = preset.TitlePrefix;
				Quests[indexOfExisting].TitleSuffix = preset.TitleSuffix;
				Quests[indexOfExisting].Icon = preset.Icon;

				Singleton<RewardsManager>.Instance.UpdateQuestData (Quests [indexOfExisting]);
			} else {
				QuestData newQuest = new QuestData ();
				newQuest.Type = qType;
				newQuest.Counter = counter;
				newQuest.Completed = isCompleted;
				newQuest.Index = index;
			
				QuestData preset = PresetQuestData.Find (pqd => pqd.Type == qType);
				newQuest.MaxCounter = preset.MaxCounter;
				newQuest.Reward = preset.Reward;
				newQuest.TitlePrefix = preset.TitlePrefix;
				newQuest.TitleSuffix = preset.TitleSuffix;
				newQuest.Icon = preset.Icon;
			
				Quests.Add (newQuest);
				Singleton<RewardsManager>.Instance.AddQuestToList (newQuest);
			}
		}
		// Runs only after every entry has parsed; an exception earlier in the loop leaves
		// RefreshingQuests and ReceivedQuestData unchanged.
		Singleton<PlayfabManager>.Instance.RefreshingQuests = false;
		this.ReceivedQuestData = true;
		ScheduleNotifications ();
	}

	/// <summary>
	/// Merges one quest object returned by finish or update, which has the same fields as a
	/// QuestSlotTracker entry.
	/// </summary>
	private void PopulateSpecificQuest(JsonObject jsonResult)
	{
		int counter = int.Parse (jsonResult ["Counter"].ToString());
		int index = int.Parse (jsonResult ["Index"].ToString());
		bool isCompleted = bool.Parse (jsonResult ["Completed"].ToString());
		QuestTypes qType = (QuestTypes)int.Parse (jsonResult ["Enum"].ToString());

		int indexOfExisting = Quests.FindIndex (q => q.Index == int.Parse(jsonResult ["Index"].ToString()));
		if (indexOfExisting >= 0) {
			Quests [indexOfExisting].Type = qType;
			Quests [indexOfExisting].Counter = counter;
			Quests [indexOfExisting].Completed = isCompleted;

			QuestData preset = PresetQuestData.Find (pqd => pqd.Type == qType);
			Quests[indexOfExisting].MaxCounter = preset.MaxCounter;
			Quests[indexOfExisting].Reward = preset.Reward;
			Quests[indexOfExisting].TitlePrefix = preset.TitlePrefix;
			Quests[indexOfExisting].TitleSuffix = preset.TitleSuffix;
			Quests[indexOfExisting].Icon = preset.Icon;

			Singleton<RewardsManager>.Instance.UpdateQuestData((QuestData)Quests [indexOfExisting]);


			// The toaster is shown only when the quest was already in the list; a newly added
			// quest is added silently.
			Singleton<UIManager>.Instance.QuestNotifElement.TriggerToaster((QuestData)Quests [indexOfExisting]);
		} else {
			QuestData newQuest = new QuestData ();
			newQuest.Type = qType;
			newQuest.Counter = counter;
			newQuest.Completed = isCompleted;
			newQuest.Index = index;

			QuestData preset = PresetQuestData.Find (pqd => pqd.Type == qType);
			newQuest.MaxCounter = preset.MaxCounter;
			newQuest.Reward = preset.Reward;
			newQuest.TitlePrefix = preset.TitlePrefix;
			newQuest.TitleSuffix = preset.TitleSuffix;
			newQuest.Icon = preset.Icon;

			Quests.Add (newQuest);
			Singleton<RewardsManager>.Instance.AddQuestToList (newQuest);
		}
		ScheduleNotifications ();
	}

	/// <summary>
	/// Uses Index directly as the position in Quests, unlike the populate methods, which search by
	/// the Index field. Reward is not refreshed from the preset here, so the credited amount is the
	/// one set by the last populate.
	/// </summary>
	private void DePopulateSpecificQuest(JsonObject jsonResult)
	{
		int index = int.Parse (jsonResult ["Index"].ToString());
		Quests [index].Type = (QuestTypes)int.Parse (jsonResult ["Enum"].ToString());
		Quests [index].Counter = int.Parse (jsonResult ["Counter"].ToString());
		Quests [index].Completed = bool.Parse (jsonResult ["Completed"].ToString());

		// RewardsManager receives the same index value used for the list position.
		Singleton<RewardsManager>.Instance.RemoveQuestData (index);

		Singleton<PlayfabManager>.Instance.Purchases.AddQuestsCurrency (Quests [index].Reward);
		ScheduleNotifications ();
	}
	/// <summary>
	/// True when any quest is incomplete; an empty list gives false.
	/// </summary>
	public bool HasQuestIncomplete()
	{
		return Quests.Find (item => item.Completed == false) != null;
	}

	/// <summary>
	/// True when at least one quest is completed; an empty list gives false.
	/// </summary>
	public bool HasQuestComplete()
	{
		return Quests.Find (item => item.Completed == true) != null;
	}

	/// <summary>
	/// True when any entry carries Index -1; the result is used only when scheduling notifications.
	/// </summary>
	bool HasMaximumQuests()
	{
		return Quests.Find (item => item.Index == -1) != null;
	}
	#endregion

	#region CheckInAchievements FUNCTIONS
	/// <summary>
	/// The reply's top-level object is itself the collection of one-time quest entries, with no
	/// wrapper key as the quest reply has.
	/// </summary>
	public void GetAchievementData()
	{
		var request = new ExecuteCloudScriptRequest
		{
			FunctionName = "CheckInOneTimeQuests",
			GeneratePlayStreamEvent = true
		};
		PlayFabClientAPI.ExecuteCloudScript(request, OnRecievedAchievementData, OnAchievementDataError);
	}

	private void OnRecievedAchievementData(ExecuteCloudScriptResult result)
	{
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
		JsonObject jsonResult = (JsonObject)result.FunctionResult;

		// Update Achievement Data
		PopulateAllAchievements (jsonResult);
	}

	private void OnAchievementDataError(PlayFabError error)
	{
		Debug.Log(error.ErrorMessage);
	}

	/// <summary>
	/// Mirrors TriggerQuestCounter, but the first matching entry that is completed or claimed ends
	/// the whole loop with return, so later entries of the same type are not checked. Example:
	/// Counter 9 with MaxCounter 10 finishes it; Counter 3 sends 4.
	/// </summary>
	public void TriggerAchievementCounter(AchievementTypes type)
	{
		foreach (AchievementData q in Achievements) {
			if (q.Type == type) {
				if (q.Completed == true || q.Claimed == true) {
					return;
				}
				if (q.Counter + 1 >= q.MaxCounter) {
					FinishSpecificAchievement (q.Index);
				} else {
					UpdateSpecificAchievement (q.Index, q.Counter + 1);
				}
			}
		}
	}

	/// <summary>
	/// The reply is merged by PopulateSpecificAchievement.
	/// </summary>
	public void FinishSpecificAchievement(int questIndex)	
	{
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
			{
				FunctionName = "FinishSpecificOneTimeQuest", // Arbitrary function name (must exist in your uploaded cloud.js file)
				FunctionParameter = new {index = questIndex}, // The parameter provided to your function
				GeneratePlayStreamEvent = true // Optional - Shows this event in PlayStream
			}, OnRecievedAchievementCompleted, OnAchievementDataError);
	}

	private void OnRecievedAchievementCompleted(ExecuteCloudScriptResult result)
	{
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
		JsonObject jsonResult = (JsonObject)result.FunctionResult;

		// Update Quest Data.
		this.PopulateSpecificAchievement(jsonResult);
	}

	/// <summary>
	/// The reply goes to DePopulateSpecificAchievement, which records Claimed and credits Reward.
	/// </summary>
	public void ClaimSpecificAchievement(int questIndex)	
	{
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
			{
				FunctionName = "ClaimSpecificOneTimeQuest", // Arbitrary function name (must exist in your uploaded cloud.js file)
				FunctionParameter = new {index = questIndex}, // The parameter provided to your function
				GeneratePlayStreamEvent = true // Optional - Shows this event in PlayStream
			}, OnRecievedAchievement, OnAchievementDataError);
	}

	private void OnRecievedAchievement(ExecuteCloudScriptResult result)
	{
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
		JsonObject jsonResult = (JsonObject)result.FunctionResult;

		// Update Quest Data.
		this.DePopulateSpecificAchievement(jsonResult);
	}

	/// <summary>
	/// i and k carry the Index and the new counter, as for quests.
	/// </summary>
	public void UpdateSpecificAchievement(int index, int newCounter)	
	{
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
			{
				FunctionName = "UpdateSpecificOneTimeQuestData", // Arbitrary function name (must exist in your uploaded cloud.js file)
				FunctionParameter = new {i = index, k = newCounter}, // The parameter provided to your function
				GeneratePlayStreamEvent = true // Optional - Shows this event in PlayStream
			}, OnRecievedSpecificAchievement, OnAchievementDataError);
	}

	private void OnRecievedSpecificAchievement(ExecuteCloudScriptResult result)
	{
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
		JsonObject jsonResult = (JsonObject)result.FunctionResult;

		// Update Quest Data.
		this.PopulateSpecificAchievement(jsonResult);
	}
	/// <summary>
	/// Each entry also carries Claimed. Entries of type None are kept in Achievements but never
	/// handed to AddAchievementToList, while existing entries reach UpdateAchievementData whatever
	/// their type. Unlike PopulateAllQuests, this sets no flags and schedules no notifications.
	/// </summary>
	private void PopulateAllAchievements(JsonObject jsonResult)
	{
		foreach (KeyValuePair<string, object> jsonKVP in jsonResult) {
			JsonObject innerData = (JsonObject)jsonKVP.Value;
			int counter = int.Parse(innerData ["Counter"].ToString());
			int index = int.Parse(innerData ["Index"].ToString());
			bool isCompleted = bool.Parse(innerData ["Completed"].ToString());
			bool isClaimed = bool.Parse(innerData ["Claimed"].ToString());
			AchievementTypes qType = (AchievementTypes)int.Parse (innerData ["Enum"].ToString());

			int indexOfExisting = Achievements.FindIndex (q => q.Index == index);
			if (indexOfExisting >= 0) {
				Achievements [indexOfExisting].Type = qType;
				Achievements [indexOfExisting].Counter = counter;
				Achievements [indexOfExisting].Completed = isCompleted;
				Achievements [indexOfExisting].Claimed = isClaimed;
			
				AchievementData preset = PresetAchievementData.Find (pad => pad.Type == qType);
				Achievements[indexOfExisting].MaxCounter = preset.MaxCounter;
				Achievements[indexOfExisting].Reward = preset.Reward;
				Achievements[indexOfExisting].TitlePrefix = preset.TitlePrefix;
				Achievements[indexOfExisting].TitleSuffix = preset.TitleSuffix;
				Achievements[indexOfExisting].Icon = preset.Icon;

				Singleton<RewardsManager>.Instance.UpdateAchievementData(Achievements[indexOfExisting]);
			} else {
				AchievementData newAchievement = new AchievementData ();
				newAchievement.Index = index;
				newAchievement.Counter = counter;
				newAchievement.Completed = isCompleted;
				newAchievement.Type = qType;
				newAchievement.Claimed = isClaimed;

				AchievementData preset = PresetAchievementData.Find (pad => pad.Type == qType);
				newAchievement.MaxCounter = preset.MaxCounter;
				newAchievement.Reward = preset.Reward;
				newAchievement.TitlePrefix = preset.TitlePrefix;
				newAchievement.TitleSuffix = preset.TitleSuffix;
				newAchievement.Icon = preset.Icon;

				Achievements.Add (newAchievement);
				if (newAchievement.Type != AchievementTypes.None) {
					Singleton<RewardsManager>.Instance.AddAchievementToList (newAchievement);
				}
			}
		}
	}

	/// <summary>
	/// The same merge for one entry; the toaster fires only for an entry already in the list.
	/// </summary>
	private void PopulateSpecificAchievement(JsonObject jsonResult)
	{
		int counter = int.Parse (jsonResult ["Counter"].ToString());
		int index = int.Parse (jsonResult ["Index"].ToString());
		bool isCompleted = bool.Parse (jsonResult ["Completed"].ToString());
		bool isClaimed = bool.Parse (jsonResult ["Claimed"].ToString());
		AchievementTypes qType = (AchievementTypes)int.Parse (jsonResult ["Enum"].ToString());

		int indexOfExisting = Achievements.FindIndex (q => q.Index == int.Parse(jsonResult ["Index"].ToString()));
		if (indexOfExisting >= 0) {
			Achievements [indexOfExisting].Type = qType;
			Achievements [indexOfExisting].Counter = counter;
			Achievements [indexOfExisting].Completed = isCompleted;
			Achievements [indexOfExisting].Claimed = isClaimed;

			AchievementData preset = PresetAchievementData.Find (pad => pad.Type == qType);
			Achievements[indexOfExisting].MaxCounter = preset.MaxCounter;
			Achievements[indexOfExisting].Reward = preset.Reward;
			Achievements[indexOfExisting].TitlePrefix = preset.TitlePrefix;
			Achievements[indexOfExisting].TitleSuffix = preset.TitleSuffix;
			Achievements[indexOfExisting].Icon = preset.Icon;

			Singleton<RewardsManager>.Instance.UpdateAchievementData (Achievements [indexOfExisting]);

			Singleton<UIManager>.Instance.QuestNotifElement.TriggerToaster(Achievements [indexOfExisting]);
		} else {
			AchievementData newQuest = new AchievementData ();
			newQuest.Index = index;
			newQuest.Counter = counter;
			newQuest.Completed = isCompleted;
			newQuest.Type = qType;
			newQuest.Claimed = isClaimed;

			AchievementData preset = PresetAchievementData.Find (pad => pad.Type == qType);
			newQuest.MaxCounter = preset.MaxCounter;
			newQuest.Reward = preset.Reward;
			newQuest.TitlePrefix = preset.TitlePrefix;
			newQuest.TitleSuffix = preset.TitleSuffix;
			newQuest.Icon = preset.Icon;

			Achievements.Add (newQuest);
			if (newQuest.Type != AchievementTypes.None) {
				Singleton<RewardsManager>.Instance.AddAchievementToList (newQuest);
			}
		}
	}

	/// <summary>
	/// Like DePopulateSpecificQuest, this treats Index as the list position. It keeps the entry in
	/// RewardsManager through UpdateAchievementData instead of removing it, and schedules no
	/// notifications.
	/// </summary>
	private void DePopulateSpecificAchievement(JsonObject jsonResult)
	{
		int index = int.Parse (jsonResult ["Index"].ToString());
		Achievements [index].Type = (AchievementTypes)int.Parse (jsonResult ["Enum"].ToString());
		Achievements [index].Counter = int.Parse (jsonResult ["Counter"].ToString());
		Achievements [index].Completed = bool.Parse (jsonResult ["Completed"].ToString());
		Achievements [index].Claimed = bool.Parse (jsonResult ["Claimed"].ToString());

		Singleton<RewardsManager>.Instance.UpdateAchievementData (Achievements [index]);
		// Credits the Reward set by the last populate.
		Singleton<PlayfabManager>.Instance.Purchases.AddQuestsCurrency (Achievements[index].Reward);
	}
	public bool HasAchievementIncomplete()
	{
		return Achievements.Find (item => item.Completed == false) != null;
	}

	public bool HasAchievementComplete()
	{
		return Achievements.Find (item => item.Completed == true) != null;
	}
	#endregion

	#region OTHER PLAYFAB FUNCTIONS
	/// <summary>
	/// Picks one of four result strings from the room state and the outcome. For example, a
	/// singleplayer game the opponent won sends "botWon", and any other room where the player won
	/// sends "enemyLost". The reply is only logged.
	/// </summary>
	public void RaiseGameFinishedEvent(bool didOpponentWin)
	{
		var request = new ExecuteCloudScriptRequest
		{
			FunctionName = "GameFinished",
			GeneratePlayStreamEvent = true
		};
        
        if (Singleton<GameManager>.Instance.CurrentRoomState == RoomState.Singleplayer) {
            if (didOpponentWin) {
                request.FunctionParameter = new { result = "botWon" };
            } else {
                request.FunctionParameter = new { result = "botLost" };
            }

        }else{
            if (didOpponentWin) {
                request.FunctionParameter = new { result = "enemyWon" };
            } else {
                request.FunctionParameter = new { result = "enemyLost" };
            }
        }
		PlayFabClientAPI.ExecuteCloudScript(request, OnFinishedGameReport, OnReportError);
	}

	private void OnFinishedGameReport(ExecuteCloudScriptResult result)
	{
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
	}

	private void OnReportError(PlayFabError error)
	{
		Debug.Log(error.ErrorMessage);
	}

	/// <summary>
	/// Asks for every tank's upgrade state with an empty parameter object; called by Init and again
	/// after each successful upgrade.
	/// </summary>
	public void GetTankData()
	{
		var request = new ExecuteCloudScriptRequest
		{
			FunctionName = "GetTankUpgrade",
			FunctionParameter = new {},
			GeneratePlayStreamEvent = true
		};
        
		PlayFabClientAPI.ExecuteCloudScript(request, OnRecievedTankData, OnTankDataError);
	}

	private void OnRecievedTankData(ExecuteCloudScriptResult result)
	{
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
		JsonObject jsonResult = (JsonObject)result.FunctionResult;

		// Only this callback checks for a null result; a null reply leaves tank data as it was.
		if (jsonResult != null) {
			PopulateTankUpgrades (jsonResult);
		}
	}

	private void OnTankDataError(PlayFabError error)
	{
		Debug.Log(error.ErrorMessage);
	}

	/// <summary>
	/// Reads the tanks array. Each element gives index (a position in TankManager.Tanks),
	/// tankUpgradeLevel and a stats object with hp, damage, speed and abilityPower. PrepareUpgrade
	/// runs once after all tanks are written.
	/// </summary>
	private void PopulateTankUpgrades(JsonObject jsonResult)
	{
		object data = jsonResult["tanks"];
		IEnumerable enumerable = (IEnumerable)data;

		foreach (object obj in enumerable) {
			JsonObject jo = (JsonObject)obj;
			JsonObject jStats = (JsonObject)jo["stats"];
			int index = int.Parse (jo["index"].ToString());
			Singleton<TankManager>.Instance.Tanks [index].TankUpgradeLevel = int.Parse(jo["tankUpgradeLevel"].ToString());
			Singleton<TankManager>.Instance.Tanks [index].HP.InsertUpgradeInfo (GetStatData (jStats, TankStatType.HitPoints));
			Singleton<TankManager>.Instance.Tanks [index].Damage.InsertUpgradeInfo (GetStatData (jStats, TankStatType.Damage));
			Singleton<TankManager>.Instance.Tanks [index].Speed.InsertUpgradeInfo (GetStatData (jStats, TankStatType.Speed));
			Singleton<TankManager>.Instance.Tanks [index].AbilityDamage.InsertUpgradeInfo (GetStatData (jStats, TankStatType.AbilityPower));
		}
		Singleton<TankManager>.Instance.PrepareUpgrade ();
	}

	/// <summary>
	/// Maps each of the four stat types to its JSON key and returns that stat's upgradeLevel and
	/// timeStamps; callers must pass one of these four types, since the reads below need a matched
	/// object.
	/// </summary>
	TankStatUpgradeInfo GetStatData(JsonObject tankStats, TankStatType type){
		JsonObject tankStatData = null;
		TankStatUpgradeInfo output = new TankStatUpgradeInfo ();
		switch (type) {
		case TankStatType.HitPoints:
			tankStatData = (JsonObject)tankStats ["hp"];
			break;
		case TankStatType.Damage:
			tankStatData = (JsonObject)tankStats ["damage"];
			break;
		case TankStatType.Speed:
			tankStatData = (JsonObject)tankStats ["speed"];
			break;
		case TankStatType.AbilityPower:
			tankStatData = (JsonObject)tankStats ["abilityPower"];
			break;
		}
		output.UpgradeLevel = int.Parse (tankStatData ["upgradeLevel"].ToString ());
		output.TimeStamps = GetStatUpgradeTimeStamps(tankStatData ["timeStamps"]);
		return output;
	}

	/// <summary>
	/// Each element's string form is parsed with DateTime.Parse, keeping server order; an empty
	/// array gives an empty list.
	/// </summary>
	List<DateTime> GetStatUpgradeTimeStamps(object timeStampData){
		IEnumerable enumerable = (IEnumerable)timeStampData;
		List<DateTime> output = new List<DateTime> ();
		foreach (object obj in enumerable) {
			output.Add (DateTime.Parse (obj.ToString ()));
		}
		return output;
	}

	/// <summary>
	/// Uses the same stat keys as GetStatData. The processing screen is entered right after the
	/// request is sent and left through PROCESSING_SUCCEEDED or PROCESSING_FAILED in the callbacks.
	/// </summary>
	public void UpgradeTank(int tankIndex, TankStatType type){
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
		{
			FunctionName = "UpgradeTank"
		};
		switch (type) {
		case TankStatType.HitPoints:
			request.FunctionParameter = new{t = tankIndex, s = "hp"};
			break;
		case TankStatType.Damage:
			request.FunctionParameter = new{t = tankIndex, s = "damage"};
			break;
		case TankStatType.Speed:
			request.FunctionParameter = new{t = tankIndex, s = "speed"};
			break;
		case TankStatType.AbilityPower:
			request.FunctionParameter = new{t = tankIndex, s = "abilityPower"};
			break;
		}
		request.GeneratePlayStreamEvent = true;
        
		PlayFabClientAPI.ExecuteCloudScript(request, OnReceivedTankUpgrade, OnTankUpgradeError);
		// Set before the event so listeners of PROCESSING_ENTER see the upgrade transaction type.
		Singleton<UIManager>.Instance.CurrentTransactionType = TransactionType.Upgrade;
		Singleton<UIManager>.Instance.OnUIEvent.Invoke (UIEventName.PROCESSING_ENTER);
	}

	/// <summary>
	/// On success this plays a voice line, counts the BuyUpgrades achievement through
	/// PlayfabManager's handler, then refetches tanks and inventory. Those refreshes are
	/// asynchronous, so PROCESSING_SUCCEEDED fires before their replies arrive.
	/// </summary>
	void OnReceivedTankUpgrade(ExecuteCloudScriptResult result){
		Debug.Log(JsonWrapper.SerializeObject(result));
		Debug.Log(JsonWrapper.SerializeObject(result.FunctionResult));
		Singleton<AudioManager>.Instance.PlayCharacteVO (CharacterVOType.StatUpgrade);
		Singleton<PlayfabManager>.Instance.CloudScript.TriggerAchievementCounter (AchievementTypes.BuyUpgrades);
		GetTankData ();
		Singleton<PlayfabManager>.Instance.Inventory.GetPlayerInventory (true);	
		Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.PROCESSING_SUCCEEDED);
	}

	void OnTankUpgradeError(PlayFabError error)
	{
		Debug.Log(error.ErrorMessage);
		// A failed upgrade only logs and closes processing with the failure event; no data is
		// refetched.
		Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.PROCESSING_FAILED);	
	}
	#endregion
}
