/*
 * Ensures every statistic listed in CurrentPlayerStats exists on PlayFab, and shows its value as
 * the trophy count. A fetch runs ProcessPlayerStats, which creates the missing statistics at 0 in
 * one update. Every successful update, batched or single, triggers another fetch, which then finds
 * all entries and sends nothing more.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

[Serializable]
public class PlayFabPlayerStatsHandler
{
	public List<StatsData> CurrentPlayerStats = new List<StatsData>();

	public PlayFabPlayerStatsHandler()
	{

	}

	public void GetPlayerStats()
	{
		var request = new GetPlayerStatisticsRequest();
		PlayFabClientAPI.GetPlayerStatistics(request, OnReceivePlayerStats, OnPlayerStatisticFailed);
	}

	public void ProcessPlayerStats(List<StatisticValue> playerStats)
	{
		var request = new UpdatePlayerStatisticsRequest();
		request.Statistics = new List<StatisticUpdate>();

		bool hasMissingEntry = false;

		foreach (var item in CurrentPlayerStats)
		{
			// Check if the value exists
			var newStatsQuery = playerStats.Find(statsItem => statsItem.StatisticName == item.ID);
			if (newStatsQuery == null)
			{
				var newUpdateEntry = new StatisticUpdate();
				newUpdateEntry.StatisticName = item.ID;
				newUpdateEntry.Value = 0;
				request.Statistics.Add(newUpdateEntry);
				hasMissingEntry = true;
			}
			else
			{
				// Each statistic found writes to the same trophy text and count, so with several
				// statistics the last one in CurrentPlayerStats wins.
				Singleton<UIManager>.Instance.TrophiesCountText.text = newStatsQuery.Value.ToString();
				Singleton<GameManager>.Instance.SelfInfo.NumberOfTrophies = newStatsQuery.Value;
			}
		}

		// The Entry Does Not Exist, Create new value
		if (hasMissingEntry)
		PlayFabClientAPI.UpdatePlayerStatistics(request, OnPlayerStatsUpdated, OnPlayerStatisticFailed);
	}

	void OnReceivePlayerStats(GetPlayerStatisticsResult result)
	{
		ProcessPlayerStats(result.Statistics);
	}

	void OnPlayerStatisticFailed(PlayFabError error)
	{
		Debug.Log("Player Statistic failed! Error message : " + error.ErrorMessage);
	}

	public void UpdateSpecificUserStat(StatsType type, int newValue)
	{
		// Negative values are clamped, e.g. -3 is sent as 0. The type must be in
		// CurrentPlayerStats, or FindIndex returns -1 and the indexer throws.
		if (newValue < 0)
			newValue = 0;
		var indexOfCurrentData = CurrentPlayerStats.FindIndex(item => item.TypeOfStat == type);

		// Update Stats
		var request = new UpdatePlayerStatisticsRequest();
		request.Statistics = new List<StatisticUpdate>();

		var newStatEntry = new StatisticUpdate();
		newStatEntry.StatisticName = CurrentPlayerStats[indexOfCurrentData].ID;
		newStatEntry.Value = (int)newValue;
		request.Statistics.Add(newStatEntry);

		PlayFabClientAPI.UpdatePlayerStatistics(request, OnPlayerStatsUpdated, OnPlayerStatisticFailed);
	}

	private void OnPlayerStatsUpdated(PlayFab.ClientModels.UpdatePlayerStatisticsResult obj)
	{
		// Re-fetching refreshes the shown trophy count from the server's stored values.
		GetPlayerStats();
	}
}
