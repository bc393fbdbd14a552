/*
 * Keeps the social screen's friends panel and incoming match-invite panel in step with chat and
 * PlayFab events. Friends are held as a map from each spawned FriendPanel to its name, PlayFab ID
 * and status. Invites are held as a list of spawned FriendInvitePanel objects. Together the two
 * lists drive the online-count label, the pending-invites toaster text and whether the no-friends
 * message shows. Status changes and invites arrive from the chat listener, while outgoing invites,
 * declines and friend removal go through the PlayfabManager singleton. When the chat link drops,
 * both lists are emptied and a reconnect message replaces the no-friends message.
 */
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using UnityEngine.UI;

public class CustomFriendsList : Singleton<CustomFriendsList>
{
    public Text NumberOfFriendsLabel;
    public Text PlayerNameLabel;
    [Header("Invite Screen Variables")]
    public Text InvitesToasterText;
    public GameObject FriendPanelPrefab;
    [Header("Parents")]
    public RectTransform FriendsListParent;
    public GameObject InvitePanelPrefab;
    public RectTransform InviteListParent;
    public RectTransform NoFriendsMessage;
    public RectTransform ReconnectMessage;

    /// <summary>
    /// Keyed by the spawned panel so that button callbacks, which pass a panel, can find the
    /// friend's data directly. Lookups by name walk the whole map and stop at the first match.
    /// </summary>
    public Dictionary<FriendPanel, CustomFriendInfo> FriendsList = new Dictionary<FriendPanel, CustomFriendInfo>();
    /// <summary>
    /// Order is arrival order. Accept and reject-all always process index 0 until the list is
    /// empty.
    /// </summary>
    public List<FriendInvitePanel> InviteList = new List<FriendInvitePanel>();

    public void AddFriendToList(string friendName, string playfabID)
    {
        // An entry counts as a duplicate only when both the name and the PlayFab ID match. The
        // same name with a different ID gets a second panel.
        foreach (var friend in FriendsList)
        {
            if (friend.Value.Name == friendName)
            {
                if (friend.Value.PlayfabID == playfabID)
                {
                    return;
                }
            }
        }
        var friendPanel = Instantiate(FriendPanelPrefab).transform;
        friendPanel.SetParent(FriendsListParent, false);

        var bar = friendPanel.GetComponent<FriendPanel>();
        // New friends always start OFFLINE. A later status update from chat moves them to ONLINE
        // or BUSY.
        bar.Initialize(friendName, PlayerState.OFFLINE);
        var customInfo = new CustomFriendInfo();
        customInfo.Name = friendName;
        customInfo.PlayfabID = playfabID;
        customInfo.Status = PlayerState.OFFLINE;

        FriendsList.Add(bar, customInfo);

        if (FriendsList.Count > 0)
        {
            NoFriendsMessage.gameObject.SetActive(false);
        }
        else
        {
            NoFriendsMessage.gameObject.SetActive(true);
        }

        // Refreshes the label, which reads the state held by the panels rather than the Status
        // field stored in CustomFriendInfo.
        CheckNumberOfOnlineFriends();
    }

    /// <summary>
    /// Counts only panels whose state is ONLINE, so BUSY friends are left out. For example, friends
    /// that are ONLINE, BUSY and OFFLINE show "1".
    /// </summary>
    private void CheckNumberOfOnlineFriends()
    {
        var total = 0;
        foreach (var friend in FriendsList)
        {
            if (friend.Key.CurrentPlayerState == PlayerState.ONLINE)
            {
                total++;
            }
        }

        NumberOfFriendsLabel.text = total.ToString();
    }

    public void UpdateFriendStatus(string friendName, PlayerState newStatus)
    {
        // The coroutine starts before the lookup, so the list is still toggled when the name is
        // unknown.
        StartCoroutine(TurnItOffAndOnAgain());
        foreach (var friend in FriendsList)
        {
            if (friend.Value.Name == friendName)
            {
                // Only the first friend with this name is updated. The new state lives on the
                // panel, which is also what the online count reads.
                friend.Key.UpdateState(newStatus);
                CheckNumberOfOnlineFriends();
                return;
            }
        }
        
        Debug.Log("Friend not found to change status");
    }

    /// <summary>
    /// Returns OFFLINE for a name that is not in the list, so callers cannot tell an unknown friend
    /// from an offline one.
    /// </summary>
    public PlayerState GetFriendStatus(string friendName)
    {
        foreach (var friend in FriendsList)
        {
            var customFriend = friend.Value;
            if (customFriend.Name == friendName)
            {
                return friend.Key.CurrentPlayerState;
            }
        }

        return PlayerState.OFFLINE;
    }

    public void RotateFriendStatus(string friendName)
    {
        StartCoroutine(TurnItOffAndOnAgain());
        foreach (var friend in FriendsList)
        {
            if (friend.Value.Name == friendName)
            {
                friend.Key.RotateStatus();
                CheckNumberOfOnlineFriends();
                return;
            }
        }
    }

    /// <summary>
    /// Removal is handed to the PlayFab friends handler by friend name. The panel and its map entry
    /// are left as they are here.
    /// </summary>
    public void RemoveFriend(FriendPanel friendBar)
    {
        foreach (var friend in FriendsList)
        {
            if (friend.Key == friendBar)
            {
                Singleton<PlayfabManager>.Instance.Friends.RemoveFriendFromPlayfabList(friend.Value.Name);
                CheckNumberOfOnlineFriends();
                return;
            }
        }
        
        Debug.Log("Friend not found");
    }

    public void InviteFriend(FriendPanel friendBar)
    {
        foreach (var friend in FriendsList)
        {
            if (friend.Key == friendBar)
            {
                // The invited name is recorded before the status check, so it is set even when no
                // invite goes out.
                Singleton<GameManager>.Instance.CustomGameFriendName = friend.Value.Name;

                // OFFLINE friends take the push-notification path, which starts by fetching their
                // OneSignal ID, and ONLINE friends get a chat invite. BUSY friends get neither.
                if (friend.Key.CurrentPlayerState == PlayerState.OFFLINE)
                {
                    Singleton<PlayfabManager>.Instance.GetFriendOneSignalID(friend.Value.PlayfabID);
                }
                else if (friend.Key.CurrentPlayerState == PlayerState.ONLINE)
                {
                    Singleton<PlayfabManager>.Instance.Messages.SendMatchInvitation(friend.Value.Name, Singleton<GameManager>.Instance.CustomGameRoomID);
                }
                return;
            }
        }
        
        Debug.Log("Friend not found");
    }

    /// <summary>
    /// Same routing as the panel overload, but the friend is found by name. An unknown name returns
    /// silently.
    /// </summary>
    public void InviteFriend(string friendName)
    {
        foreach (var friend in FriendsList)
        {
            if (friend.Value.Name == friendName)
            {
                Singleton<GameManager>.Instance.CustomGameFriendName = friend.Value.Name;

                if (friend.Key.CurrentPlayerState == PlayerState.OFFLINE)
                {
                    //Send push notification
                    Singleton<PlayfabManager>.Instance.GetFriendOneSignalID(friend.Value.PlayfabID);
                }
                else if (friend.Key.CurrentPlayerState == PlayerState.ONLINE)
                {
                    //Invite via chatclient
                    Singleton<PlayfabManager>.Instance.Messages.SendMatchInvitation(friend.Value.Name, Singleton<GameManager>.Instance.CustomGameRoomID);
                }
                return;
            }
        }
    }

    /// <summary>
    /// When the local player is not online, the incoming invite is declined back to the sender.
    /// </summary>
    public void ReceiveInvite(string roomID, string friendName)
    {
        // The decline is sent straight back over chat, so the sender learns of it without any
        // panel being created.
        if (Singleton<PlayfabManager>.Instance.CurrentPlayerState != PlayerState.ONLINE)
        {
            Singleton<PlayfabManager>.Instance.Messages.DeclineMatchInvitation(friendName, roomID);
            return;
        }
        // An incoming invite hides the no-friends message and opens the invites panel before its
        // own panel is spawned.
        NoFriendsMessage.gameObject.SetActive(false);
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INVITESPANEL_ENTER);
        var invitePanel = Instantiate(InvitePanelPrefab).transform;
        invitePanel.SetParent(InviteListParent, false);

        var bar = invitePanel.GetComponent<FriendInvitePanel>();
        bar.Initialize(friendName, roomID, false);

        InviteList.Add(bar);
        
        // The toaster shows the running total, for example "2 Pending Invites" once a second
        // invite arrives.
        InvitesToasterText.text = InviteList.Count + " Pending Invites";
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INVITE_TOASTER_ENTER);
    }

    public void ReceiveInvite(string botName)
    {
        // Unlike a friend invite, a bot invite is dropped without any reply when the local player
        // is not ONLINE.
        if (Singleton<PlayfabManager>.Instance.CurrentPlayerState != PlayerState.ONLINE)
        {
            return;
        }
        NoFriendsMessage.gameObject.SetActive(false);
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INVITESPANEL_ENTER);
        var invitePanel = Instantiate(InvitePanelPrefab).transform;
        invitePanel.SetParent(InviteListParent, false);

        var bar = invitePanel.GetComponent<FriendInvitePanel>();
        // Bot invites carry an empty room ID and are flagged as bot requests. RejectInvite later
        // uses that flag to skip sending a chat decline.
        bar.Initialize(botName, string.Empty, true);

        InviteList.Add(bar);

        InvitesToasterText.text = InviteList.Count + " Pending Invites";
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INVITE_TOASTER_ENTER);
        NoFriendsMessage.gameObject.SetActive(false);
    }

    public void AcceptInvite(FriendInvitePanel invite)
    {
        if (InviteList.Contains(invite))
        {
            // The invite data is written to GameManager before the UI accept handler runs, so that
            // handler can read it.
            Singleton<GameManager>.Instance.IsAcceptingInvite = true;
            Singleton<GameManager>.Instance.IsBotFriend = invite.IsBotRequest;
            Singleton<GameManager>.Instance.JoiningFriendName = invite.Name;
            Singleton<GameManager>.Instance.JoiningRoomID = invite.RoomID;
            Singleton<UIManager>.Instance.OnAcceptButtonPressed();

            // Each pass removes InviteList[0], either silently for the accepted invite or with a
            // decline for every other one, so the loop ends when the list is empty.
            while (InviteList.Count > 0)
            {
                if (InviteList[0] == invite)
                {
                    DestroyInvitePanel(InviteList[0]);
                }
                else
                {
                    RejectInvite(InviteList[0]);
                }
            }
            // Runs after the list is already empty, which resets the toaster text and the
            // no-friends message.
            ClearInviteList();
        }
        else
        {
            Debug.Log("Friend not found");
        }
    }

    public void RejectInvite(FriendInvitePanel invite)
    {
        if (InviteList.Contains(invite))
        {
            // Only invites from real players send a decline message, because bot invites have no
            // room or chat sender to notify.
            if (!invite.IsBotRequest)
            {
                Singleton<PlayfabManager>.Instance.Messages.DeclineMatchInvitation(invite.Name, invite.RoomID);
            }
            DestroyInvitePanel(invite);
        }
        else
        {
            Debug.Log("Friend not found");
        }
    }

    public void RejectInvite(string friendName)
    {
        // Finds the first pending invite from this sender. If there is none, nothing happens.
        var friendToReject = InviteList.Find(item => item.Name == friendName);
        if (friendToReject != null)
        {
            RejectInvite(friendToReject);
        }
    }

    public void RejectAllInvites()
    {
        // RejectInvite removes the head each time, so indexing at 0 walks the whole list.
        while (InviteList.Count > 0)
        {
            RejectInvite(InviteList[0]);
        }
        ClearInviteList();
    }

    public void CancelInvite(string roomID)
    {
        // If the local player is already accepting this room, the tank selection is closed and the
        // invite state is reset before the panel goes.
        if (Singleton<GameManager>.Instance.IsAcceptingInvite && Singleton<GameManager>.Instance.JoiningRoomID == roomID)
        {
            Singleton<UIManager>.Instance.OnTankSelectionClosed();
            Singleton<GameManager>.Instance.ResetInviteData(true);
        }

        foreach (var invite in InviteList)
        {
            if (invite.RoomID == roomID)
            {
                DestroyInvitePanel(invite);
                // The return is needed because DestroyInvitePanel removes from InviteList, and
                // going on with the foreach after that change would throw.
                return;
            }
        }
    }

    /// <summary>
    /// Destroys every friend panel and empties the map. The no-friends message is shown afterwards,
    /// whatever the list held before.
    /// </summary>
    public void RefreshList()
    {
        foreach (var bar in FriendsList)
        {
            Destroy(bar.Key.gameObject);
        }
        FriendsList.Clear();
        NoFriendsMessage.gameObject.SetActive(true);
    }

    /// <summary>
    /// A panel that is not in the list is not destroyed, but the toaster text and the empty-list
    /// checks still run.
    /// </summary>
    private void DestroyInvitePanel(FriendInvitePanel panel)
    {
        if (InviteList.Contains(panel))
        {
            InviteList.Remove(panel);
            Destroy(panel.gameObject);
        }

        InvitesToasterText.text = InviteList.Count + " Pending Invites";
        
        // When the last invite leaves, both invite UIs are closed and the no-friends message goes
        // back to matching the friends count.
        if (InviteList.Count == 0)
        {
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INVITESPANEL_EXIT);
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INVITE_TOASTER_EXIT);

            if (FriendsList.Count > 0)
            {
                NoFriendsMessage.gameObject.SetActive(false);
            }
            else
            {
                NoFriendsMessage.gameObject.SetActive(true);
            }
        }
    }

    public void ClearInviteList()
    {
        foreach (var invite in InviteList)
        {
            // Skips entries whose object has already been destroyed, which Unity's overloaded
            // equality reports as null.
            if (invite != null)
            {
                Destroy(invite.gameObject);
            }
        }

        // The toaster exit event is raised only when there was something to clear.
        if (InviteList != null && InviteList.Count > 0)
        {
            InviteList.Clear();
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.INVITE_TOASTER_EXIT);
        }

        InvitesToasterText.text = InviteList.Count + " Pending Invites";

        if (FriendsList.Count > 0)
        {
            NoFriendsMessage.gameObject.SetActive(false);
        }
        else
        {
            NoFriendsMessage.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Deactivates the friends list parent, waits one frame, reactivates it and then syncs the
    /// no-friends message.
    /// </summary>
    IEnumerator TurnItOffAndOnAgain()
    {
        FriendsListParent.gameObject.SetActive(false);
        yield return null;
        FriendsListParent.gameObject.SetActive(true);
        if (FriendsList.Count > 0)
        {
            NoFriendsMessage.gameObject.SetActive(false);
        }
        else
        {
            NoFriendsMessage.gameObject.SetActive(true);
        }
    }
    
    public void ReconnectToPhotonChat()
    {
        // Disconnects with the reconnect flag set, and MessagingHandler.Update then keeps calling
        // LoginToPhotonChat on later frames.
        Singleton<PlayfabManager>.Instance.Messages.DisconnectPhotonChat(true);
    }

    public void PhotonChatStateChanged(bool newState)
    {
        if (newState)
        {
            if (FriendsList.Count > 0)
            {
                NoFriendsMessage.gameObject.SetActive(false);
            }
            else
            {
                NoFriendsMessage.gameObject.SetActive(true);
            }
            ReconnectMessage.gameObject.SetActive(false);
        }
        else
        {
            // RefreshList turns the no-friends message on, so the call to hide it must come after
            // RefreshList for the reconnect message to be shown alone.
            RefreshList();
            ClearInviteList();
            // Bots are cleared along with the friends and invites, so nothing from the lost
            // session is left on screen.
            Singleton<BotManager>.Instance.ClearAllBots();
            NoFriendsMessage.gameObject.SetActive(false);
            ReconnectMessage.gameObject.SetActive(true);
        }
    }

}
