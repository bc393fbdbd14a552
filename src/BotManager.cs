using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows some of AIController's bots as online friends. Now and then one of them turns busy or back online, or sends
/// the player a match invite.
/// </summary>
public class BotManager : Singleton<BotManager>
{
    public int NumberOfAwakeBots = 3;
    /// <summary>
    /// Seconds between two bot actions.
    /// </summary>
    public MinMaxFloat BotActionTime;
    /// <summary>
    /// Percent chance that an online bot's action is an invite rather than a status change.
    /// </summary>
    public float InviteChance = 30;

    List<FriendPanel> AwakeBots = new List<FriendPanel>();

    /// <summary>
    /// Called on each Photon Chat login.
    /// </summary>
    public void GenerateListOfAwakeBots()
    {
        ClearAllBots();
        CustomFriendsList friendsList = Singleton<CustomFriendsList>.Instance;
        List<Bot> bots = new List<Bot>(Singleton<AIController>.Instance.Bots.BotData);
        for (int i = 0; i < NumberOfAwakeBots && bots.Count > 0; i++)
        {
            Bot bot = bots[Random.Range(0, bots.Count)];
            bots.Remove(bot);
            friendsList.AddFriendToList(bot.BotName, bot.PlayFabID);
            foreach (var friend in friendsList.FriendsList)
            {
                if (friend.Value.Name == bot.BotName && friend.Value.PlayfabID == bot.PlayFabID)
                {
                    friend.Key.IsBotFriend = true;
                    AwakeBots.Add(friend.Key);
                }
            }
            friendsList.UpdateFriendStatus(bot.BotName, PlayerState.ONLINE);
        }
        if (AwakeBots.Count > 0)
        {
            Invoke("BotAction", BotActionTime.Get());
        }
    }

    void BotAction()
    {
        FriendPanel bot = AwakeBots[Random.Range(0, AwakeBots.Count)];
        // Bots invite only once the tutorial is over; CustomFriendsList drops the invite unless the player is online
        if (bot.CurrentPlayerState == PlayerState.ONLINE && Singleton<FTUEManager>.Instance.CurrentFTUEState == FTUEState.Finished && Random.Range(0f, 100f) < InviteChance)
        {
            Singleton<CustomFriendsList>.Instance.ReceiveInvite(bot.nameLabel.text);
        }
        else
        {
            Singleton<CustomFriendsList>.Instance.RotateFriendStatus(bot.nameLabel.text);
        }
        Invoke("BotAction", BotActionTime.Get());
    }

    /// <summary>
    /// Removes the bot friends, when chat disconnects or before a new list is made.
    /// </summary>
    public void ClearAllBots()
    {
        CancelInvoke("BotAction");
        foreach (FriendPanel bot in AwakeBots)
        {
            Singleton<CustomFriendsList>.Instance.FriendsList.Remove(bot);
            Destroy(bot.gameObject);
        }
        AwakeBots.Clear();
    }
}
