// Stand-in for Photon PUN classic (1.x): one client and an in-process game server holding the rooms.
// Answers and callbacks come on later frames, sent by name to every active MonoBehaviour, as PUN's are.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public enum DisconnectCause { ExceptionOnConnect, DisconnectByClientTimeout }

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, none = 4, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10 }

public class ServerSettings
{
    public CloudRegionCode PreferredRegion;
}

public class TypedLobby { }

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsVisible = true;
    public bool IsOpen = true;
}

public class Room
{
    public string name;
    public int playerCount;
    public bool open, visible;
    public int maxPlayers;
}

public class PhotonPlayer
{
    public int ID;
    public PhotonPlayer(int id) { ID = id; }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public static class PhotonNetwork
{
    /// <summary>Host/test switch for the internet: while false, connecting fails and a live connection drops.</summary>
    public static bool NetworkAvailable = true;
    /// <summary>
    /// Nothing reads this here; in PUN it is how many seconds the connection is kept alive after
    /// the app is paused.
    /// </summary>
    public static float BackgroundTimeout = 60f;
    public static bool autoJoinLobby = true;
    public static ServerSettings PhotonServerSettings = new ServerSettings();
    public static readonly PhotonPlayer player = new PhotonPlayer(1);
    public static ConnectionState connectionState { get; private set; }
    public static Room room { get; private set; }
    public static bool isMasterClient { get { return room != null; } }
    /// <summary>
    /// This is the local Time.time here; in PUN it is the server's clock, which every client in the
    /// room shares.
    /// </summary>
    public static double time { get { return Time.time; } }

    static readonly List<Room> rooms = new List<Room>();
    static readonly List<GameObject> spawned = new List<GameObject>();
    static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
    static int frame, lastViewId;

    static PhotonNetwork()
    {
        PlayerLoop.BeforeUpdate += Pump;
        PlayerLoop.OnReset += () =>
        {
            NetworkAvailable = true;
            PhotonServerSettings = new ServerSettings();
            connectionState = ConnectionState.Disconnected;
            room = null;
            rooms.Clear(); spawned.Clear(); pending.Clear();
            lastViewId = 0;
        };
    }

    /// <summary>
    /// Always 0 here; in PUN it is the measured round-trip time to the server in milliseconds.
    /// </summary>
    public static int GetPing() { return 0; }

    #region Server
    /// <summary>Runs an answer of the server on the next frame.</summary>
    internal static void Later(Action a) { pending.Add(new KeyValuePair<int, Action>(frame + 1, a)); }

    static void Pump()
    {
        frame++;
        if (!NetworkAvailable && connectionState == ConnectionState.Connected) Drop();
        var due = pending.FindAll(p => p.Key <= frame);
        pending.RemoveAll(p => p.Key <= frame);
        foreach (var p in due)
        {
            try { p.Value(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Sends a PUN callback to every active MonoBehaviour that has a method of that name.</summary>
    static void Send(string method, object arg = null) { PlayerLoop.Broadcast(method, arg); }

    static object[] Error(short code, string msg) { return new object[] { code, msg }; }

    static void Drop()
    {
        pending.Clear();
        ExitRoom();
        connectionState = ConnectionState.Disconnected;
        Send("OnConnectionFail", DisconnectCause.DisconnectByClientTimeout);
        Send("OnDisconnectedFromPhoton");
    }

    static void Enter(Room r, bool created)
    {
        r.playerCount++;
        room = r;
        if (created) Send("OnCreatedRoom");
        Send("OnJoinedRoom");
    }

    /// <summary>Leaves the room on the server; an empty room closes and what this client instantiated is destroyed.</summary>
    static bool ExitRoom()
    {
        if (room == null) return false;
        if (--room.playerCount <= 0) rooms.Remove(room);
        room = null;
        foreach (var go in spawned) if (go) Object.Destroy(go);
        spawned.Clear();
        return true;
    }
    #endregion

    #region Connection
    /// <summary>
    /// gameVersion is ignored here, and so it is in ConnectToRegion; in PUN only clients with the
    /// same gameVersion can meet.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion) { return Connect(); }

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        PhotonServerSettings.PreferredRegion = region;
        return Connect();
    }

    static bool Connect()
    {
        if (connectionState != ConnectionState.Disconnected) return false;
        connectionState = ConnectionState.Connecting;
        Later(() =>
        {
            if (!NetworkAvailable)
            {
                connectionState = ConnectionState.Disconnected;
                Send("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                Send("OnDisconnectedFromPhoton");
                return;
            }
            connectionState = ConnectionState.Connected;
            Send("OnConnectedToMaster");
            if (autoJoinLobby) Later(() => Send("OnJoinedLobby"));
        });
        return true;
    }

    public static void Disconnect()
    {
        if (connectionState == ConnectionState.Disconnected) return;
        connectionState = ConnectionState.Disconnecting;
        Later(() =>
        {
            ExitRoom();
            connectionState = ConnectionState.Disconnected;
            Send("OnDisconnectedFromPhoton");
        });
    }
    #endregion

    #region Rooms
    public static bool JoinRandomRoom()
    {
        if (connectionState != ConnectionState.Connected) return false;
        Later(() =>
        {
            var r = rooms.Find(x => x != room && x.open && x.visible && (x.maxPlayers == 0 || x.playerCount < x.maxPlayers));
            if (r == null) Send("OnPhotonRandomJoinFailed", Error(32760, "No match found"));
            else Enter(r, false);
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (connectionState != ConnectionState.Connected) return false;
        // A room that is closed but not full fails with 32765 here, the same code as a full room;
        // Photon answers a closed room with 32764.
        Later(() =>
        {
            var r = rooms.Find(x => x.name == roomName);
            if (r == null) Send("OnPhotonJoinRoomFailed", Error(32758, "Game does not exist"));
            else if (!r.open || (r.maxPlayers > 0 && r.playerCount >= r.maxPlayers)) Send("OnPhotonJoinRoomFailed", Error(32765, "Game full"));
            else Enter(r, false);
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (connectionState != ConnectionState.Connected) return false;
        Later(() =>
        {
            string n = roomName ?? Guid.NewGuid().ToString();
            if (rooms.Exists(x => x.name == n)) { Send("OnPhotonCreateRoomFailed", Error(32766, "A game with the specified id already exist.")); return; }
            var r = new Room { name = n, maxPlayers = roomOptions.MaxPlayers, open = roomOptions.IsOpen, visible = roomOptions.IsVisible };
            rooms.Add(r);
            Enter(r, true);
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (room == null) return false;
        Later(() => { if (ExitRoom()) Send("OnLeftRoom"); });
        return true;
    }
    #endregion

    #region Objects
    /// <summary>Clones the registered prefab; each PhotonView in it gets a new viewID owned by this client.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        // Unlike PUN, which logs an error and returns null when the client is not in a room, this
        // does not check for a room. The group is ignored here, and no other client is told about
        // the new object.
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
        var go = Object.Instantiate(prefab, position, rotation);
        foreach (var v in go.GetComponentsInChildren<PhotonView>(true))
        {
            v.viewID = player.ID * 1000 + ++lastViewId;
            v.ownerId = player.ID;
        }
        spawned.Add(go);
        return go;
    }

    public static void Destroy(GameObject targetGo)
    {
        // Any GameObject is destroyed here, at once. PUN destroys only objects with a PhotonView
        // that this client may control, and it tells the other clients in the room.
        spawned.Remove(targetGo);
        Object.Destroy(targetGo);
    }
    #endregion
}
