/*
 * Keeps the player's per-title key/value data in step with PlayFab, and tracks a local streak
 * average and a timed buff. CurrentPlayerData lists the expected keys. ProcessPlayerData applies
 * server values to game state, fills defaults for keys the server lacks, and sends missing or
 * changed keys back in one update. Every successful update re-fetches the data, which reruns
 * ProcessPlayerData, so the cycle stops once no key needs writing. Times are stored as UTC
 * Unix-epoch milliseconds in strings, and the streak lives in PlayerPrefs slots named streak0,
 * streak1 and so on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

[Serializable]
public class PlayFabPlayerDataHandler
{
	/// <summary>
	/// The oldest result sits at the front. The length is set by LoadPlayerStreak and then stays
	/// fixed, because UpdatePlayerStreak removes one value for each one it adds.
	/// </summary>
	public Queue<int> PlayerStreak = new Queue<int>();
	public List<PlayerData> CurrentPlayerData;

	// Playfab Dictable Data
	public float NumberOfMinutesOfBuff;
	/// <summary>
	/// Holds the buff's expiry moment in UTC, as last parsed by CanObtainBuff.
	/// </summary>
	public DateTime BuffTimer;
	public float PlayerWinRate;
	public bool IsBuffActive;

	public PlayFabPlayerDataHandler()
	{

	}

	/// <summary>
	/// Appends one value per slot, using 0 for a slot never saved, then recomputes the average. The
	/// queue is not cleared first, so a second call adds further entries.
	/// </summary>
	public void LoadPlayerStreak(int maxNumberOfGames)
    {
		for (int i = 0; i < maxNumberOfGames; i++)
        {
			int newStreak = PlayerPrefs.GetInt("streak" + i, 0);
			PlayerStreak.Enqueue(newStreak);
        }

		GetPlayerStreak();
    }

	private void SavePlayerStreak()
    {
		int[] streakLog = PlayerStreak.ToArray();

		for (int i = 0; i < streakLog.Length; i++)
        {
			PlayerPrefs.SetInt("streak" + i, streakLog[i]);
        }
    }

	private void GetPlayerStreak()
    {
		int[] streakLog = PlayerStreak.ToArray();
		float totalPoints = 0f;
		for (int i = 0; i < streakLog.Length; i++)
        {
			totalPoints = totalPoints + streakLog[i];
        }

		// Gives the mean of the stored results, e.g. values 1,0,1,1,0 give 3 / 5 = 0.6. With an
		// empty queue the float division yields NaN.
		PlayerWinRate = totalPoints / streakLog.Length;
    }

	/// <summary>
	/// LoadPlayerStreak must have filled the queue first, since Dequeue throws on an empty queue.
	/// Dropping the oldest value before adding the new one keeps the window length, and saving
	/// writes the shifted queue back to slots 0 onward.
	/// </summary>
	public void UpdatePlayerStreak(int result)
    {
		PlayerStreak.Dequeue();
		PlayerStreak.Enqueue(result);
		GetPlayerStreak();
		SavePlayerStreak();
    }

	public void GetPlayerData()
	{
		var request = new GetUserDataRequest();
		PlayFabClientAPI.GetUserData(request, OnReceivePlayerData, OnPlayerDataFailed);
	}

	/// <summary>
	/// Runs on every fetch of user data. A key found on the server overwrites the local DataValue
	/// and may change game state. A key the server lacks gets a default and is always queued for
	/// writing. Only entries added to request.Data are sent.
	/// </summary>
	public void ProcessPlayerData(Dictionary<string, UserDataRecord> playerData)
	{
		var request = new UpdateUserDataRequest();
		request.Data = new Dictionary<string, string>();
		foreach (var item in CurrentPlayerData)
		{
			if (playerData.ContainsKey(item.DataID))
			{
				item.DataValue = playerData[item.DataID].Value;

				switch (item.TypeOfData)
				{
					case PlayerDataType.CurrentFTUEState:
						int parsedResult;
						int defaultResult = (int)Singleton<FTUEManager>.Instance.CurrentFTUEState;
						if (int.TryParse(item.DataValue, out parsedResult))
						{
							// A stored FTUE state is applied only when its numeric value exceeds
							// the local one. If the applied state is FirstGame, it is replaced
							// with Introduction.
							if (parsedResult > defaultResult)
							{
								Singleton<FTUEManager>.Instance.CurrentFTUEState = (FTUEState)parsedResult;

								if (Singleton<FTUEManager>.Instance.CurrentFTUEState == FTUEState.FirstGame)
									Singleton<FTUEManager>.Instance.CurrentFTUEState = FTUEState.Introduction;
							}
						}
						break;
					case PlayerDataType.PhotonRegion:
						// Any stored value other than "Auto" selects the PlayFab server source.
						if (item.DataValue == "Auto")
						{
							Singleton<GameManager>.Instance.PhotonSource = PhotonServerSource.Auto;
						}
						else
						{
							Singleton<GameManager>.Instance.PhotonSource = PhotonServerSource.Playfab;
						}
						break;
					case PlayerDataType.Store:
						// Store and GameVersion are overwritten with the current local value
						// whenever they differ, and only then queued for writing.
						if (item.DataValue != Singleton<PlayfabManager>.Instance.TitleData.StoreToTarget.ToString())
						{
							item.DataValue = Singleton<PlayfabManager>.Instance.TitleData.StoreToTarget.ToString();
							request.Data.Add(item.DataID, item.DataValue);
						}
						break;
					// Check if game version is same
					case PlayerDataType.GameVersion:
						if (item.DataValue != Application.version)
                        {
							item.DataValue = Application.version;
							request.Data.Add(item.DataID, item.DataValue);
						}
						break;
					default:
						break;
				}
				
			}
			else
			{
				switch (item.TypeOfData)
				{
					// A missing FTUE key is treated as a first launch: the current local state is
					// stored and a FirstTimeGameLoaded event is raised.
					case PlayerDataType.CurrentFTUEState:
						item.DataValue = ((int)Singleton<FTUEManager>.Instance.CurrentFTUEState).ToString();
						// Raise a Analytics Event
						var newFTUEEvent = new Dictionary<string, object>()
						{
							{ FTUEEvent.FirstTimeGameLoaded.ToString(), true }
						};
						Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.FTUE, newFTUEEvent);
						break;
					case PlayerDataType.LastBuffActivation:
						// Stores the current time as the buff expiry. That moment has already been
						// reached, so CanObtainBuff reports the buff as available.
						item.DataValue = ((System.Int64)(System.DateTime.Now.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds).ToString(); ;
						break;
					case PlayerDataType.LastLoginTime:
						// Raise a Analytics Event
						var newSocialEvent = new Dictionary<string, object>()
						{
							{ SocialEvent.FirstLoginOfDay.ToString(), Singleton<PlayfabManager>.Instance.PlayerEntry.ToString() }
						};
						Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Social, newSocialEvent);
						item.DataValue = ((System.Int64)(System.DateTime.Now.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds).ToString(); ;
						break;
					// Initializing onesignal id
					case PlayerDataType.OneSignalID:
						item.DataValue = string.Empty;
						// Permission is set on the whole request, so every key in this same batch
						// is written as public.
						request.Permission = UserDataPermission.Public;
						break;
					case PlayerDataType.Store:
						item.DataValue = Singleton<PlayfabManager>.Instance.TitleData.StoreToTarget.ToString();
						break;
					case PlayerDataType.GameVersion:
						item.DataValue = Application.version;
						break;
					case PlayerDataType.WalletSize:
						item.DataValue = "0";
						break;
					case PlayerDataType.PhotonRegion:
						item.DataValue = "Auto";
						Singleton<GameManager>.Instance.PhotonSource = PhotonServerSource.Auto;
						break;
				}
				// Added after the switch, so every missing key is written. That includes types
				// with no case here, which keep their configured DataValue.
				request.Data.Add(item.DataID, item.DataValue);
			}
		}	

		// Send data to Photon / Singleton once finished
		Singleton<PlayfabManager>.Instance.DataInit = true;
		// These steps run before, and regardless of, the write below. The write is skipped when
		// nothing is missing or changed, which ends the fetch-and-update cycle.
		Singleton<PlayfabManager>.Instance.GetBuffData();
		if (request.Data.Count > 0)
		PlayFabClientAPI.UpdateUserData(request, OnPlayerDataUpdated, OnPlayerDataFailed);
	}

	void OnReceivePlayerData(GetUserDataResult result)
	{
		ProcessPlayerData(result.Data);
	}

	/// <summary>
	/// Reads LastBuffActivation as the buff's expiry in epoch milliseconds; e.g. 60000 is one
	/// minute past the epoch. At or after that moment the buff can be obtained and IsBuffActive is
	/// cleared; before it, the buff counts as running. The entry must exist and hold a number, or
	/// Find's null result or long.Parse throws.
	/// </summary>
	public bool CanObtainBuff()
	{
		var buffData = CurrentPlayerData.Find(item => item.TypeOfData == PlayerDataType.LastBuffActivation);
		BuffTimer = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)
		.AddMilliseconds((long.Parse(buffData.DataValue)));
		if (DateTime.Now.ToUniversalTime() >= BuffTimer)
		{
			Debug.Log("Buff Available");
			IsBuffActive = false;
			return true;
		}
		else
		{
			Debug.Log("Buff Active");
			IsBuffActive = true;
			return false;
		}
	}

	public void CheckLogin()
	{
		var playerEntry = CurrentPlayerData.Find(item => item.TypeOfData == PlayerDataType.LastLoginTime);
		DateTime playerDate = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds((long.Parse(playerEntry.DataValue)));
		// Compares calendar days in UTC. Only a stored time from an earlier UTC day raises the
		// event and overwrites the login time with now.
		if ( DateTime.Now.ToUniversalTime().Date == playerDate.Date)
		{
			Debug.Log("Already logged in today");
		} else
		{
			Debug.Log("First login of the day");
			// Raise a Analytics Event
			var newSocialEvent = new Dictionary<string, object>()
			{
				{ SocialEvent.FirstLoginOfDay.ToString(), Singleton<PlayfabManager>.Instance.PlayerEntry.ToString() }
			};
			Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Social, newSocialEvent);
			UpdateSpecificUserData(PlayerDataType.LastLoginTime, ((System.Int64)(System.DateTime.Now.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds).ToString());
		}
	}

	public void ActivateBuff()
	{
		// IsBuffActive reflects the last CanObtainBuff check. The stored expiry is now plus
		// NumberOfMinutesOfBuff, e.g. 30 minutes adds 1,800,000 ms.
		if (IsBuffActive)
			return;
		UpdateSpecificUserData(PlayerDataType.LastBuffActivation, ((System.Int64)(System.DateTime.Now.ToUniversalTime().AddMinutes(NumberOfMinutesOfBuff) - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds).ToString());
	}

	void OnPlayerDataFailed(PlayFabError error)
	{
		Debug.Log("Player Data failed! Error message : " + error.ErrorMessage);
	}

	/// <summary>
	/// The type must appear in CurrentPlayerData, or FindIndex returns -1 and the indexer throws.
	/// Only this one key is sent, private by default. The local DataValue is left unchanged until
	/// the re-fetch after success loads the new value.
	/// </summary>
	public void UpdateSpecificUserData(PlayerDataType type, string newValue, bool isPrivate = true)
	{
		var indexOfCurrentData = CurrentPlayerData.FindIndex(item => item.TypeOfData == type);

		// Update datas
		var request = new UpdateUserDataRequest();
		request.Data = new Dictionary<string, string>();

		request.Data.Add(CurrentPlayerData[indexOfCurrentData].DataID, newValue);
		if (isPrivate)
			request.Permission = UserDataPermission.Private;
		else
			request.Permission = UserDataPermission.Public;

		PlayFabClientAPI.UpdateUserData(request, OnPlayerDataUpdated, OnPlayerDataFailed);

		

		// Buff shows buffering sequence, set transaction type to buff
		if (type == PlayerDataType.LastBuffActivation)
		{
			// The flag is set here and read by OnPlayerDataUpdated, which signals success to the
			// processing UI and then clears it.
			WasBuffDataUpdated = true;
			Singleton<UIManager>.Instance.CurrentTransactionType = TransactionType.Buff;
			Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.PROCESSING_ENTER);
		}
	}

	private bool WasBuffDataUpdated; // Buffs activate

	void OnPlayerDataUpdated(UpdateUserDataResult result)
	{
		// Re-fetching reruns ProcessPlayerData, which copies the newly stored values into
		// CurrentPlayerData.
		GetPlayerData();
		if (WasBuffDataUpdated)
		{
			Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.PROCESSING_SUCCEEDED);
		}
		WasBuffDataUpdated = false;
	}

}
