/*
 * Fetches three views of one PlayFab statistic's leaderboard: the top entries, the entries around
 * the current player, and the player's friends. Each is then passed to the UI leaderboard view.
 * Each public Get method builds its request from LeaderboardStatName and, except for friends,
 * MaximumNumberOfEntries. Its matching callback clears only its own list field, refills it from
 * the result, and hands that list with a LeaderboardState tag to DataReceived. All three requests
 * share one failure callback that only logs the message.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;
using PlayFab.Json;

[Serializable]
public class PlayFabLeaderboardHandler
{
	/// <summary>
	/// These are read when a request is built, so they must be set before any Get method is called.
	/// </summary>
	public string LeaderboardStatName;
	public int MaximumNumberOfEntries;
	/// <summary>
	/// Each list holds only the latest response for its view, because its callback clears it before
	/// refilling.
	/// </summary>
	public List<LeaderboardData> TopLeaderboard = new List<LeaderboardData>();
	public List<LeaderboardData> FriendsLeaderboard = new List<LeaderboardData>();
	public List<LeaderboardData> AroundPlayerLeaderboard = new List<LeaderboardData>();

	public PlayFabLeaderboardHandler()
	{

	}

	public void GetTopLeaderboard()
	{
		var request = new GetLeaderboardRequest
		{
			MaxResultsCount = MaximumNumberOfEntries,
			StatisticName = LeaderboardStatName
		};

		PlayFabClientAPI.GetLeaderboard(request, OnRecieveTopLeaderboard, OnLeaderboardFailed);
	}

	private void OnRecieveTopLeaderboard(GetLeaderboardResult result)
	{
		Debug.Log("Top leaderboard received");

		TopLeaderboard.Clear();

		// Position comes straight from the service and StatValue becomes the trophy count. A
		// player without a display name is listed by PlayFab ID, so no row gets a null name.
		foreach (var iter in result.Leaderboard)
		{
			LeaderboardData currentState = new LeaderboardData();
			currentState.PlayerPosition = iter.Position;
			currentState.TrophyCount = iter.StatValue;
			if (iter.DisplayName != null)
				currentState.PlayerName = iter.DisplayName;
			else
				currentState.PlayerName = iter.PlayFabId;

			TopLeaderboard.Add(currentState);
		}

		// The field itself is passed, not a copy, so the next top-leaderboard response clears and
		// refills the same list object the view was given.
		Singleton<UIManager>.Instance.LeaderboardViewObject.DataReceived(TopLeaderboard, LeaderboardState.Top100);
	}

	public void GetSelfLeaderboard()
	{
		var request = new GetLeaderboardAroundPlayerRequest
		{
			MaxResultsCount = MaximumNumberOfEntries,
			StatisticName = LeaderboardStatName
		};

		PlayFabClientAPI.GetLeaderboardAroundPlayer(request, OnRecieveSelfLeaderboard, OnLeaderboardFailed);
	}

	private void OnRecieveSelfLeaderboard(GetLeaderboardAroundPlayerResult result)
	{
		Debug.Log("Self leaderboard received");

		AroundPlayerLeaderboard.Clear();

		foreach (var iter in result.Leaderboard)
		{
			LeaderboardData currentState = new LeaderboardData();
			currentState.PlayerPosition = iter.Position;
			currentState.TrophyCount = iter.StatValue;

			if (iter.DisplayName != null)
				currentState.PlayerName = iter.DisplayName;
			else
				currentState.PlayerName = iter.PlayFabId;

			AroundPlayerLeaderboard.Add(currentState);
		}

		Singleton<UIManager>.Instance.LeaderboardViewObject.DataReceived(AroundPlayerLeaderboard, LeaderboardState.AroundMe);
	}

	public void GetFriendsLeaderboard()
	{
		GetFriendLeaderboardRequest request = new GetFriendLeaderboardRequest();
		request.StatisticName = LeaderboardStatName;
		// The request starts at the first friend and sets no MaxResultsCount, so
		// MaximumNumberOfEntries does not limit this view.
		request.StartPosition = 0;
		request.IncludeFacebookFriends = false;
		request.IncludeSteamFriends = false;

		PlayFabClientAPI.GetFriendLeaderboard(request, OnReceiveFriendLeaderboard, OnLeaderboardFailed);
	}

	private void OnReceiveFriendLeaderboard(GetLeaderboardResult result)
	{
		Debug.Log("Friend leaderboard received");

		FriendsLeaderboard.Clear();

		foreach (var iter in result.Leaderboard)
		{
			LeaderboardData currentState = new LeaderboardData();
			currentState.PlayerPosition = iter.Position;
			currentState.TrophyCount = iter.StatValue;

			if (iter.DisplayName != null)
				currentState.PlayerName = iter.DisplayName;
			else
				currentState.PlayerName = iter.PlayFabId;

			FriendsLeaderboard.Add(currentState);
		}

		Singleton<UIManager>.Instance.LeaderboardViewObject.DataReceived(FriendsLeaderboard, LeaderboardState.Friends);
	}

	private void OnLeaderboardFailed(PlayFabError error)
	{
		Debug.Log("Leaderboard Failed! Message : " + error.ErrorMessage);
	}
}
