/*
 * Receives callbacks from the chat client built in MessagingHandler and turns them into
 * friends-list and invite actions. Connect and disconnect events update the local player's name
 * label, and a disconnect also resets the friends screen. Private messages are read as backslash
 * commands carrying a room ID. Status updates are mapped onto the PlayerState values shown in the
 * list, and any invite flow with a friend who goes unavailable is cancelled.
 */
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;

public class PhotonChatListener : IChatClientListener
{
    public void DebugReturn(DebugLevel level, string message)
    {
        Debug.Log("Chat debug message : " + message + " Severity : " + level.ToString());
    }

    public void OnChatStateChange(ChatState state)
    {
        Debug.Log("Chat state changed to : " + state.ToString());
    }

    public void OnConnected()
    {
        Debug.Log("Connected to Photon Chat");
        // PlayfabManager is notified before the label is set, and the label shows "<name> :
        // Online".
        Singleton<PlayfabManager>.Instance.LoginToPhotonChatSuccessful();
        Singleton<CustomFriendsList>.Instance.PlayerNameLabel.text = Singleton<GameManager>.Instance.SelfInfo.Name+" : Online";
    }

    public void OnDisconnected()
    {
        Debug.Log("Disconnected from Photon Chat");
        // Empties the friends, invites and bots and shows the reconnect message before the label
        // changes to Offline.
        Singleton<CustomFriendsList>.Instance.PhotonChatStateChanged(false);
        Singleton<CustomFriendsList>.Instance.PlayerNameLabel.text = Singleton<GameManager>.Instance.SelfInfo.Name+" : Offline";
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        // Indexes messages by the senders count, so the two arrays are expected to have the same
        // length.
        for (int i = 0; i < senders.Length; i++)
        {
            Debug.Log("Got normal message from " + string.Format("{0}. Msg:{1}", senders[i], messages[i]));
        }
    }

    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        // Messages whose sender equals the local display name are ignored.
        if (sender == Singleton<GameManager>.Instance.SelfInfo.Name)
        {
            return;
        }

        // A payload that is not a string becomes null through the as cast and is dropped by the
        // empty check below.
        string msg = message as string;
        
        Debug.Log("Got Private message from " + string.Format("{0}. Msg:{1}", sender, msg));
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        
        if (msg[0].Equals('\\'))
        {
            // Splits at the first space only, so "\invite room 7" gives "\invite" and "room 7". A
            // bare "\invite" gives a single part and is rejected below.
            string[] split = msg.Split(new char[] { ' ' }, 2);
            if (split.Length < 2 || string.IsNullOrEmpty(split[1]))
            {
                Debug.Log("Private message was not formatted correctly");
                return;
            }
            
            // Argument order matters: ReceiveInvite takes the room ID first and the sender second.
            // Backslash commands other than the four below are ignored without a log.
            if (split[0].Equals("\\invite"))
            {
                Singleton<CustomFriendsList>.Instance.ReceiveInvite(split[1], sender);
                Debug.Log("Match Invitation received from " + sender + " with room id : " + split[1]);
            }
            else if (split[0].Equals("\\decline"))
            {
                Singleton<UIManager>.Instance.OnInviteDeclined();
                Debug.Log("Match Invitation declined from " + sender + " with room id : " + split[1]);
            }
            else if (split[0].Equals("\\accept"))
            {
                // An accept is only logged here. No state changes on the inviting side.
                Debug.Log("Match Invitation accepted from " + sender + " with room id : " + split[1]);
            }
            else if (split[0].Equals("\\cancel"))
            {
                Singleton<CustomFriendsList>.Instance.CancelInvite(split[1]);
                
                Debug.Log("Match Invitation cancelled from " + sender + " with room id : " + split[1]);
            } 
        }
        else
        {
            Debug.Log("Private message was useless");
        }
    }

    /// <summary>
    /// Statuses 0 to 6 are handled as the log lines name them: 0 and 1 become OFFLINE, 2 becomes
    /// ONLINE and 3 to 6 become BUSY. Any other value is ignored.
    /// </summary>
    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        switch (status)
        {
            case 0:
                Debug.Log(string.Format("{0} is Offline", user));
                // If this user is the friend the local player last invited, going offline is
                // treated as a decline.
                if (Singleton<GameManager>.Instance.CustomGameFriendName == user)
                {
                    Singleton<UIManager>.Instance.OnInviteDeclined();
                }
                else if((Singleton<GameManager>.Instance.IsInvitingFriendToMatch && Singleton<GameManager>.Instance.InvitedFriendName == user) || (Singleton<GameManager>.Instance.IsAcceptingInvite && Singleton<GameManager>.Instance.JoiningFriendName == user))
                {
                    Singleton<UIManager>.Instance.OnTankSelectionClosed();
                    Singleton<GameManager>.Instance.ResetInviteData(true);
                }
                else
                {
                    // Otherwise, any pending invite from this user is declined and removed.
                    Singleton<CustomFriendsList>.Instance.RejectInvite(user);
                }
                // Friends are matched by name. A user not in the list only produces a "not found"
                // log.
                Singleton<CustomFriendsList>.Instance.UpdateFriendStatus(user, PlayerState.OFFLINE);
                break;
            case 1:
                Debug.Log(string.Format("{0} is Invisible", user));
                if (Singleton<GameManager>.Instance.CustomGameFriendName == user)
                {
                    Singleton<UIManager>.Instance.OnInviteDeclined();
                }
                else if((Singleton<GameManager>.Instance.IsInvitingFriendToMatch && Singleton<GameManager>.Instance.InvitedFriendName == user) || (Singleton<GameManager>.Instance.IsAcceptingInvite && Singleton<GameManager>.Instance.JoiningFriendName == user))
                {
                    Singleton<UIManager>.Instance.OnTankSelectionClosed();
                    Singleton<GameManager>.Instance.ResetInviteData(true);
                }
                else
                {
                    Singleton<CustomFriendsList>.Instance.RejectInvite(user);
                }
                Singleton<CustomFriendsList>.Instance.UpdateFriendStatus(user, PlayerState.OFFLINE);
                break;
            case 2:
                Debug.Log(string.Format("{0} is Online", user));
                Singleton<CustomFriendsList>.Instance.UpdateFriendStatus(user, PlayerState.ONLINE);
                break;
            case 3:
                Debug.Log(string.Format("{0} is Away", user));
                // Busy statuses cancel an invite flow in progress, but unlike the offline cases
                // they keep pending invites and do not count as a decline.
                if((Singleton<GameManager>.Instance.IsInvitingFriendToMatch && Singleton<GameManager>.Instance.InvitedFriendName == user) || (Singleton<GameManager>.Instance.IsAcceptingInvite && Singleton<GameManager>.Instance.JoiningFriendName == user))
                {
                    Singleton<UIManager>.Instance.OnTankSelectionClosed();
                    Singleton<GameManager>.Instance.ResetInviteData(true);
                }
                Singleton<CustomFriendsList>.Instance.UpdateFriendStatus(user, PlayerState.BUSY);
                break;
            case 4:
                Debug.Log(string.Format("{0} is DnD", user));
                if((Singleton<GameManager>.Instance.IsInvitingFriendToMatch && Singleton<GameManager>.Instance.InvitedFriendName == user) || (Singleton<GameManager>.Instance.IsAcceptingInvite && Singleton<GameManager>.Instance.JoiningFriendName == user))
                {
                    Singleton<UIManager>.Instance.OnTankSelectionClosed();
                    Singleton<GameManager>.Instance.ResetInviteData(true);
                }
                Singleton<CustomFriendsList>.Instance.UpdateFriendStatus(user, PlayerState.BUSY);
                break;
            case 5:
                Debug.Log(string.Format("{0} is Looking For Game", user));
                if((Singleton<GameManager>.Instance.IsInvitingFriendToMatch && Singleton<GameManager>.Instance.InvitedFriendName == user) || (Singleton<GameManager>.Instance.IsAcceptingInvite && Singleton<GameManager>.Instance.JoiningFriendName == user))
                {
                    Singleton<UIManager>.Instance.OnTankSelectionClosed();
                    Singleton<GameManager>.Instance.ResetInviteData(true);
                }
                Singleton<CustomFriendsList>.Instance.UpdateFriendStatus(user, PlayerState.BUSY);
                break;
            case 6:
                Debug.Log(string.Format("{0} is InGame", user));
                if((Singleton<GameManager>.Instance.IsInvitingFriendToMatch && Singleton<GameManager>.Instance.InvitedFriendName == user) || (Singleton<GameManager>.Instance.IsAcceptingInvite && Singleton<GameManager>.Instance.JoiningFriendName == user))
                {
                    Singleton<UIManager>.Instance.OnTankSelectionClosed();
                    Singleton<GameManager>.Instance.ResetInviteData(true);
                }
                Singleton<CustomFriendsList>.Instance.UpdateFriendStatus(user, PlayerState.BUSY);
                break;
        }
    }

    public void OnSubscribed(string[] channels, bool[] results)
    {
        // Channels and results are paired by index, and the loop length comes from results.
        for (int i = 0; i < results.Length; i++)
        {
            if (results[i])
            {
                Debug.Log("Subscribed to " + channels[i]);
            }
            else
            {
                Debug.Log("Failed to Subscribed to " + channels[i]);
            }
        }
    }

    public void OnUnsubscribed(string[] channels)
    {
        for (int i = 0; i < channels.Length; i++)
        {
            Debug.Log("Unsubscribed from " + channels[i]);
        }
    }
}
