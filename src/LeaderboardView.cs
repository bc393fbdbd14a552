using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The leaderboard screen: one row a player, with the player's own row and friends marked.
/// </summary>
public class LeaderboardView : MonoBehaviour
{
    public Text TitleText;
    public List<Text> Rows;

    // The tab buttons: one request each; the rows come back through DataReceived
    public void OnTop100Pressed() { Singleton<PlayfabManager>.Instance.Leaderboard.GetTopLeaderboard(); }
    public void OnAroundMePressed() { Singleton<PlayfabManager>.Instance.Leaderboard.GetSelfLeaderboard(); }
    public void OnFriendsPressed() { Singleton<PlayfabManager>.Instance.Leaderboard.GetFriendsLeaderboard(); }

    public void DataReceived(List<LeaderboardData> entries, LeaderboardState state)
    {
        PlayerGameInfo self = Singleton<GameManager>.Instance.SelfInfo;
        Dictionary<string, string> friends = Singleton<PlayfabManager>.Instance.Friends.FriendsInfo;
        TitleText.text = state.ToString();

        for (int i = 0; i < Rows.Count; i++)
        {
            if (i >= entries.Count)
            {
                Rows[i].text = "";
                continue;
            }
            // Names fall back to the PlayFab id when the player has no display name.
            LeaderboardData entry = entries[i];
            entry.IsSelf = entry.PlayerName == self.Name || entry.PlayerName == self.PlayFabID;
            entry.IsFriend = friends.ContainsKey(entry.PlayerName) || friends.ContainsValue(entry.PlayerName);
            Rows[i].text = (entry.PlayerPosition + 1) + ". " + entry.PlayerName + "  " + entry.TrophyCount
                + (entry.IsSelf ? " (you)" : entry.IsFriend ? " (friend)" : "");
        }
    }
}
