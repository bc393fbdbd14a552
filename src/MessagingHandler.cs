/*
 * Owns the Photon Chat client and carries match invites as private text messages of the form
 * "\invite <roomID>", "\accept", "\decline" or "\cancel", which PhotonChatListener parses on the
 * other end. Update must run every frame: it pumps the client's Service, drives any pending
 * reconnect and raises the reconnect-exit UI event once the connection is up. Each invite message
 * also raises a Social analytics event.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

[Serializable]
public class MessagingHandler
{
    public ChatClient PhotonChatClient;
    /// <summary>
    /// While this flag is set, every Update calls LoginToPhotonChat. The flag is cleared only once
    /// the client has reached Disconnected or Uninitialized and a new Connect is issued.
    /// </summary>
    bool isReconnectingToPhotonChat = false;
    /// <summary>
    /// Set when Connect is called and cleared the first time Update sees ConnectedToFrontEnd.
    /// </summary>
    private bool checkConnectionStatus;

    private void Start()
    {
        if (PhotonChatClient == null)
        {
            PhotonChatClient = new ChatClient(new PhotonChatListener(), ConnectionProtocol.Udp);
        }
    }

    public void Update()
    {
        if (PhotonChatClient != null)
        {
            PhotonChatClient.Service();
        }

        if (isReconnectingToPhotonChat)
        {
            LoginToPhotonChat();
        }
        
        // The State read is reached only when checkConnectionStatus is set, which happens after
        // the client exists.
        if(checkConnectionStatus && PhotonChatClient.State == ChatState.ConnectedToFrontEnd)
        {
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.CHAT_RECONNECT_EXIT);
            checkConnectionStatus = false;
        }
    }

    public void DisconnectPhotonChat(bool shouldReconnect = false)
    {
        if (PhotonChatClient != null)
        {
            PhotonChatClient.Disconnect();
        }

        isReconnectingToPhotonChat = shouldReconnect;
    }
    
    public void LoginToPhotonChat()
    {
        if (PhotonChatClient == null)
        {
            PhotonChatClient = new ChatClient(new PhotonChatListener(), ConnectionProtocol.Udp);
        }
        
        // An already connected client is disconnected with the reconnect flag set, so a fresh
        // login happens on a later frame. Intermediate states do nothing and leave the flag as it
        // is.
        if (PhotonChatClient.State == ChatState.ConnectedToFrontEnd)
        {
            DisconnectPhotonChat(true);
        }
        else if(PhotonChatClient.State == ChatState.Disconnected || PhotonChatClient.State == ChatState.Uninitialized)
        {
            isReconnectingToPhotonChat = false;
            
            AuthenticationValues authValues = new AuthenticationValues();
            // The chat user ID is the display name, or the PlayFab ID when the name is empty.
            // Senders address private messages by this ID, and the listener compares senders
            // against the display name.
            if (Singleton<GameManager>.Instance.SelfInfo.Name != null &&
                Singleton<GameManager>.Instance.SelfInfo.Name != string.Empty)
            {
                authValues.UserId = Singleton<GameManager>.Instance.SelfInfo.Name;
            }
            else
            {
                authValues.UserId = Singleton<GameManager>.Instance.SelfInfo.PlayFabID;
            }
            PhotonChatClient.Connect(Singleton<PlayfabManager>.Instance.PhotonChatID, "1.0", authValues);
            checkConnectionStatus = true;
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.CHAT_RECONNECT_ENTER);
        }
    }

    public void SendMatchInvitation(string userName, string roomID)
    {
        string message = "\\invite " + roomID;
        var analyticsEventInfo = new Dictionary<string, object>();
        analyticsEventInfo.Add(SocialEvent.InviteSent.ToString(), true);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Social, analyticsEventInfo);
        PhotonChatClient.SendPrivateMessage(userName, message);
    }

    public void AcceptMatchInvitation(string userName, string roomID)
    {
        // Joins the Photon room before telling the inviter, so the accept message is sent even if
        // the join later fails.
        PhotonNetwork.JoinRoom(roomID);
        string message = "\\accept " + roomID;
        var analyticsEventInfo = new Dictionary<string, object>();
        analyticsEventInfo.Add(SocialEvent.InviteAccepted.ToString(), true);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Social, analyticsEventInfo);
        PhotonChatClient.SendPrivateMessage(userName, message);
    }

    public void DeclineMatchInvitation(string userName, string roomID)
    {
        string message = "\\decline " + roomID;
        var analyticsEventInfo = new Dictionary<string, object>();
        analyticsEventInfo.Add(SocialEvent.InviteDeclined.ToString(), true);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Social, analyticsEventInfo);
        PhotonChatClient.SendPrivateMessage(userName, message);
    }
    
    public void CancelMatchInvitation(string userName, string roomID)
    {
        string message = "\\cancel " + roomID;
        var analyticsEventInfo = new Dictionary<string, object>();
        analyticsEventInfo.Add(SocialEvent.InviteCancelled.ToString(), true);
        Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Social, analyticsEventInfo);
        PhotonChatClient.SendPrivateMessage(userName, message);
    }
}
