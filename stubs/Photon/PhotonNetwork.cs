// Stand-in for the multiplayer client (PUN) and its cloud, held in the game's process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum ClientState { PeerCreated, ConnectingToNameServer, Authenticating, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Disconnected }

public enum DisconnectCause { MaxCcuReached }

public class TypedLobby
{
}

public class RoomOptions
{
    public bool isOpen = true, isVisible = true;
    public byte maxPlayers;
}

public class RoomInfo
{
    public string name { get; internal set; }
    internal RoomOptions options;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
}

public class Room : RoomInfo
{
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string name;
    public Hashtable customProperties = new Hashtable();
}

public class PhotonView : MonoBehaviour
{
    public int ownerId;
    /// <summary>
    /// This stub compares only the owner's ID. In PUN, a view with no active owner also counts as
    /// the master client's.
    /// </summary>
    public bool isMine => ownerId == PhotonNetwork.player.ID;
}

/// <summary>Moves the client one step a frame, as the server's messages would arrive.</summary>
class PhotonHandler : MonoBehaviour
{
    void Update() => PhotonNetwork.Step();
}

public static class PhotonNetwork
{
    /// <summary>The cloud's rooms, per game version: only clients of the same version meet.</summary>
    static readonly Dictionary<string, List<Room>> cloud = new Dictionary<string, List<Room>>();
    static int lastPlayerId = 1;
    static string version = string.Empty;
    static Action reply;
    static PhotonHandler handler;

    /// <summary>How many clients the cloud's plan lets be connected at once.</summary>
    public static int maxCcu = 20;

    public static ClientState connectionStateDetailed { get; private set; } = ClientState.PeerCreated;
    public static bool automaticallySyncScene;
    public static PhotonPlayer player = new PhotonPlayer { ID = 1 };
    public static Room room { get; private set; }

    public static bool connected => connectionStateDetailed >= ClientState.ConnectedToMaster && connectionStateDetailed <= ClientState.Joined;
    public static string playerName { get => player.name; set => player.name = value; }
    public static PhotonPlayer[] playerList => room != null ? room.players.ToArray() : new[] { player };
    public static int countOfRooms => Rooms.Count;
    public static int countOfPlayersInRooms => Rooms.Sum(r => r.players.Count);

    static List<Room> Rooms => cloud.TryGetValue(version, out List<Room> rooms) ? rooms : cloud[version] = new List<Room>();

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (!handler)
        {
            var go = new GameObject("PhotonMono");
            UnityEngine.Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        version = gameVersion;
        connectionStateDetailed = ClientState.ConnectingToNameServer;
        return true;
    }

    public static void Disconnect()
    {
        if (room != null && room.players.Remove(player) && room.players.Count == 0) Rooms.Remove(room);
        room = null;
        reply = null;
        connectionStateDetailed = ClientState.Disconnected;
    }

    public static RoomInfo[] GetRoomList() => connected ? Rooms.Where(r => r.options.isVisible).ToArray() : new RoomInfo[0];

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => Ask(() =>
    {
        if (Rooms.Any(r => r.name == roomName)) { SendToAll("OnPhotonCreateRoomFailed"); return; }
        var created = new Room { name = roomName, options = roomOptions ?? new RoomOptions() };
        Rooms.Add(created);
        Enter(created);
    });

    public static bool JoinRoom(string roomName) => Ask(() =>
    {
        Room found = Rooms.FirstOrDefault(r => r.name == roomName && HasSpace(r));
        if (found != null) Enter(found); else SendToAll("OnPhotonJoinRoomFailed");
    });

    public static bool JoinRandomRoom() => Ask(() =>
    {
        Room found = Rooms.FirstOrDefault(r => r.options.isVisible && HasSpace(r));
        if (found != null) Enter(found); else SendToAll("OnPhotonRandomJoinFailed");
    });

    /// <summary>
    /// Here only this client loads the level and automaticallySyncScene is ignored. In PUN, with
    /// that flag set, the master client's LoadLevel also makes the others in the room load it.
    /// </summary>
    public static void LoadLevel(string levelName) => Application.LoadLevel(levelName);

    /// <summary>A message takes one frame to come back.</summary>
    public static int GetPing() => (int)(Time.deltaTime * 1000);

    /// <summary>Another device's player opens the room (or joins it) and stays, under the version this client connects with.</summary>
    public static void OpenRemoteRoom(string roomName, string nick, int premium, int money)
    {
        Room r = Rooms.FirstOrDefault(x => x.name == roomName);
        if (r == null) Rooms.Add(r = new Room { name = roomName, options = new RoomOptions { maxPlayers = 6 } });
        r.players.Add(new PhotonPlayer { ID = ++lastPlayerId, name = nick, customProperties = new Hashtable { ["premium"] = premium, ["money"] = money } });
    }

    static bool HasSpace(Room r) => r.options.isOpen && (r.options.maxPlayers == 0 || r.players.Count < r.options.maxPlayers);

    static bool Ask(Action answer)
    {
        if (connectionStateDetailed != ClientState.ConnectedToMaster && connectionStateDetailed != ClientState.JoinedLobby)
        {
            Debug.LogError("Operation not allowed in state " + connectionStateDetailed);
            return false;
        }
        reply = answer;
        return true;
    }

    /// <summary>The join is accepted: the room and its players are known from Joining on.</summary>
    static void Enter(Room r)
    {
        r.players.Add(player);
        room = r;
        connectionStateDetailed = ClientState.Joining;
    }

    static void SendToAll(string message)
    {
        foreach (MonoBehaviour m in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) Host.Call(m, message);
    }

    internal static void Step()
    {
        if (reply != null) { Action r = reply; reply = null; r(); return; }
        switch (connectionStateDetailed)
        {
            case ClientState.ConnectingToNameServer: connectionStateDetailed = ClientState.Authenticating; break;
            case ClientState.Authenticating: connectionStateDetailed = ClientState.ConnectingToMasterserver; break;
            case ClientState.ConnectingToMasterserver:
                if (1 + cloud.Values.Sum(rooms => rooms.Sum(r => r.players.Count(p => p != player))) > maxCcu) { connectionStateDetailed = ClientState.Disconnected; SendToAll("OnPhotonMaxCccuReached"); }
                else connectionStateDetailed = ClientState.ConnectedToMaster;
                break;
            case ClientState.ConnectedToMaster: connectionStateDetailed = ClientState.JoinedLobby; break;
            case ClientState.Joining: connectionStateDetailed = ClientState.Joined; break;
        }
    }

    internal static void ResetCloud()
    {
        cloud.Clear();
        lastPlayerId = 1;
        version = string.Empty;
        reply = null;
        room = null;
        maxCcu = 20;
        automaticallySyncScene = false;
        player = new PhotonPlayer { ID = 1 };
        connectionStateDetailed = ClientState.PeerCreated;
    }
}
