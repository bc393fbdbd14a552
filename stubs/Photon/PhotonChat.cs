// Stand-in for Photon Chat: a chat server in this process. Clients connected here reach each other by UserId;
// friends who are not connected here get no status update.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The status ints of Photon Chat (global: PlayfabManager names it without the Chat namespace).</summary>
public static class ChatUserStatus
{
    /// <summary>
    /// Only Offline and Online are defined here; Photon Chat also defines Invisible (1), Away (3),
    /// DND (4), LFG (5) and Playing (6).
    /// </summary>
    public const int Offline = 0, Online = 2;
}

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState { Uninitialized, ConnectingToNameServer, ConnectedToFrontEnd, Disconnecting, Disconnected }

    public class AuthenticationValues
    {
        public string UserId { get; set; }
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnChatStateChange(ChatState state);
        void OnConnected();
        void OnDisconnected();
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
    }

    /// <summary>A chat connection; its answers arrive in the listener on a later Service().</summary>
    public class ChatClient
    {
        static readonly Dictionary<string, ChatClient> online = new Dictionary<string, ChatClient>();
        static ChatClient() { PlayerLoop.OnReset += online.Clear; }

        readonly IChatClientListener listener;
        readonly Queue<Action> inbox = new Queue<Action>();
        readonly HashSet<string> friends = new HashSet<string>();
        string userId;
        int status;
        ChatState state;

        public ChatState State
        {
            get { return state; }
            private set { state = value; listener.OnChatStateChange(value); }
        }

        /// <summary>
        /// The protocol is ignored here; in Photon Chat it chooses UDP or TCP as the transport.
        /// </summary>
        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol) { this.listener = listener; }

        bool IsOnline { get { return state == ChatState.ConnectedToFrontEnd; } }

        /// <summary>
        /// appId and appVersion are never checked here, so a connection succeeds whenever
        /// NetworkAvailable is true; Photon Chat sends them to the name server, which can refuse
        /// the connection.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            userId = authValues.UserId;
            State = ChatState.ConnectingToNameServer;
            inbox.Enqueue(() =>
            {
                if (!PhotonNetwork.NetworkAvailable) { State = ChatState.Disconnected; listener.OnDisconnected(); return; }
                online[userId] = this;
                status = ChatUserStatus.Online;
                State = ChatState.ConnectedToFrontEnd;
                listener.OnConnected();
                TellFriends();
            });
            return true;
        }

        /// <summary>Delivers what arrived since the last call.</summary>
        public void Service()
        {
            if (IsOnline && !PhotonNetwork.NetworkAvailable) { Leave(); listener.OnDisconnected(); }
            for (int n = inbox.Count; n > 0 && inbox.Count > 0; n--) inbox.Dequeue()();
        }

        public void Disconnect()
        {
            if (state == ChatState.Uninitialized || state == ChatState.Disconnected) return;
            State = ChatState.Disconnecting;
            inbox.Enqueue(() => { Leave(); listener.OnDisconnected(); });
        }

        void Leave()
        {
            if (online.TryGetValue(userId, out var c) && c == this) online.Remove(userId);
            status = ChatUserStatus.Offline;
            TellFriends();
            State = ChatState.Disconnected;
        }

        /// <summary>Tells every client here that lists this user as a friend its status.</summary>
        void TellFriends()
        {
            foreach (var c in online.Values)
                if (c != this && c.friends.Contains(userId)) c.StatusOf(userId, status);
        }

        void StatusOf(string user, int s) { inbox.Enqueue(() => listener.OnStatusUpdate(user, s, false, null)); }

        public bool SetOnlineStatus(int status)
        {
            if (!IsOnline) return false;
            this.status = status;
            TellFriends();
            return true;
        }

        public bool AddFriends(string[] friends)
        {
            if (!IsOnline) return false;
            foreach (var f in friends)
                if (this.friends.Add(f) && online.TryGetValue(f, out var c) && c != this) StatusOf(f, c.status);
            return true;
        }

        public bool SendPrivateMessage(string target, object message)
        {
            if (!IsOnline) return false;
            string from = userId, channel = from + ":" + target;
            if (online.TryGetValue(target, out var t) && t != this) t.inbox.Enqueue(() => t.listener.OnPrivateMessage(from, message, channel));
            inbox.Enqueue(() => listener.OnPrivateMessage(from, message, channel));
            return true;
        }
    }
}
