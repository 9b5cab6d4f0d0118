/*
 * Covers connecting to the lobby, creating and joining rooms, refusing an out-of-date version or a
 * full service, the in-room player list and how remote cars are treated. The remote command adds
 * another room and player, and Until plays frames until the connection reaches the state each step
 * needs. Connect and JoinRemoteRoom build on each other, so a room test always starts from a
 * joined lobby.
 */
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameTest
{
    /// <summary>
    /// ReconnectPhoton starts the connection, and frames run until the client reaches the lobby.
    /// </summary>
    static void Connect()
    {
        Run("load MainMenu", "click MAIN ReconnectPhoton");
        Until(() => PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby);
    }

    static void JoinRemoteRoom()
    {
        Connect();
        // Adds the room Taiga with player Ivan. The 700 reappears as Ivan's earned coins in the
        // player list.
        Run("remote Taiga Ivan 1 700", "click MAIN JoinRandomServer");
        Until(() => PhotonNetwork.connectionStateDetailed == ClientState.Joined);
        // One more frame after joining, so the room's objects and UI exist before the test reads
        // them.
        Run("frame");
    }

    [Fact]
    public void ReconnectShowsTheStateThenTheCounts()
    {
        // The status text is read straight after the click with no frame played, so it shows the
        // first connection step.
        Run("load MainMenu", "click MAIN ReconnectPhoton");
        Assert.Equal("Connecting to the name server...", TextAt("PanelPopUp/InfoText"));
        Run("remote Taiga Ivan 0 0");
        Until(() => PhotonNetwork.connectionStateDetailed == ClientState.JoinedLobby);
        Run("frame");
        Assert.Null(Find("PanelPopUp"));
        // The one listed room with its one player gives both counts as 1.
        Assert.Equal("Players on the map: 1\nServers on the map: 1\n\n\nMultiplayer v1.1", TextAt("connect_info"));
    }

    [Fact]
    public void CreateServerRefusesATakenNameAndGeneratesAnEmptyOne()
    {
        // map_id 3 makes a created room load map_3. Taiga already exists, so CreateServer refuses
        // it. An empty name with the toggle on gets a generated Room# name, and countOfRooms then
        // counts 2, while the room list leaves out the player's own room.
        MainMenu.map_id = 3;
        Connect();
        Run("remote Taiga Ivan 0 0", "type InputField/Text Taiga", "click MAIN CreateServer");
        Assert.True(Logged("[dialog] Attention: A server with this name already exists."));
        Assert.Null(PhotonNetwork.room);
        Run("type InputField/Text", "toggle Toggle on", "click MAIN CreateServer");
        Until(() => Application.loadedLevelName == "map_3");
        Assert.Matches("^Room#[0-9]+$", PhotonNetwork.room.name);
        Assert.Equal(2, PhotonNetwork.countOfRooms);
        Assert.DoesNotContain(PhotonNetwork.GetRoomList(), r => r.name == PhotonNetwork.room.name);
    }

    [Fact]
    public void JoinServerTakesAListedRoomOnly()
    {
        Connect();
        // JoinServer takes only a name found in the room list: Tundra is refused, while Taiga is
        // joined and loads map_1.
        Run("remote Taiga Ivan 0 0", "type InputField/Text Tundra", "click MAIN JoinServer");
        Assert.True(Logged("[dialog] Attention: No server with this name was found."));
        Run("type InputField/Text Taiga", "click MAIN JoinServer");
        Until(() => PhotonNetwork.connectionStateDetailed == ClientState.Joined);
        Assert.Equal("Taiga", PhotonNetwork.room.name);
        Assert.Equal("map_1", Application.loadedLevelName);
    }

    [Fact]
    public void RandomJoinWithNoRoomCreatesAGeneratedOne()
    {
        Connect();
        Run("click MAIN JoinRandomServer");
        Until(() => PhotonNetwork.room != null);
        // When no room exists, the random join creates one whose name is two groups of three
        // digits from 0 to 8, joined by a dash. This differs from CreateServer's Room# names.
        Assert.Matches("^[0-8]{3}-[0-8]{3}$", PhotonNetwork.room.name);
    }

    [Fact]
    public void OldVersionRefusedAndSentToTheMainPage()
    {
        Connect();
        // A stored mp_ver of 2.0 makes the random join refuse with the out-of-date dialog, go back
        // to the main page and leave no room joined.
        PlayerPrefs.SetString("mp_ver", "2.0");
        Run("click MAIN page multiplayer", "click MAIN JoinRandomServer", "frame 3");
        Assert.True(Logged("[dialog] Attention: Your game version is out of date."));
        Assert.NotNull(Find("main"));
        Assert.Null(Find("multiplayer"));
        Assert.Null(PhotonNetwork.room);
    }

    [Fact]
    public void FullCloudShowsTheServerFullMessage()
    {
        // With maxCcu at 1 and a remote player present, five frames after reconnecting the pop-up
        // shows the full-server text.
        PhotonNetwork.maxCcu = 1;
        Run("load MainMenu", "click MAIN ReconnectPhoton", "remote Taiga Ivan 0 0", "frame 5");
        Assert.Equal("The server is full. Try again later.", TextAt("PanelPopUp/InfoText"));
    }

    [Fact]
    public void PlayerListShowsEveryPlayerWithCoins()
    {
        // The check is true before any room is joined and false once a room with another player is
        // joined.
        Assert.True(PlayerList.CheckAchievements());
        JoinRemoteRoom();
        Assert.False(PlayerList.CheckAchievements());
        Run("click MAIN Window", "click MAIN Window", "click MAIN Window");
        Assert.Equal("Ping: 20", TextAt("StatsPing"));
        // Players 2/6 counts the local Player and Ivan. PlayerInfo-2 is Ivan with 700 coins and
        // PlayerInfo-1 is the local player with 0.
        Assert.Equal("Players: 2/6", TextAt("StatsCountPlayer"));
        Assert.Equal("Server \"Taiga\"", TextAt("ServerName"));
        Assert.Equal(2, Find("ContentPlayerList").transform.childCount);
        Assert.Equal("Ivan", TextAt("PlayerInfo-2/NickName"));
        Assert.Equal("Earned: 700 coins.", TextAt("PlayerInfo-2/Money"));
        Assert.Equal("Player", TextAt("PlayerInfo-1/NickName"));
        Assert.Equal("Earned: 0 coins.", TextAt("PlayerInfo-1/Money"));
    }

    [Fact]
    public void NickOfAnotherPremiumPlayerFacesTheCamera()
    {
        JoinRemoteRoom();
        Assert.Null(Find("uaz469/body/Nick"));
        Transform nick = Find("niva/body/Nick").transform;
        Assert.Equal("Ivan", nick.GetComponent<TextMesh>().text);
        // Both colours are turned into Color strings, so the 0 to 255 bytes of 19, 255, 0 compare
        // after the same float conversion.
        Assert.Equal(((Color)new Color32(19, 255, 0, 255)).ToString(), nick.GetComponent<TextMesh>().color.ToString());
        Run("move niva 20 0 30");
        // After the niva moves, the nick's rotation must equal a look rotation along the line from
        // the nick to the camera.
        Assert.Equal(Quaternion.LookRotation(Camera.main.transform.position - nick.position).eulerAngles.ToString(), nick.eulerAngles.ToString());
    }

    [Fact]
    public void ResetZoneIgnoresAnotherPlayersCar()
    {
        JoinRemoteRoom();
        // Another player's niva in the reset zone stays at (5, -20, 0), and no smoke starts on the
        // local car.
        Run("move niva 5 -20 0", "enter ResetZone niva/body/Collider");
        Assert.Equal("(5.0, -20.0, 0.0)", Find("niva").transform.position.ToString());
        Assert.False(Find("uaz469/body/Others/Smoke/Exhaust0").GetComponent<ParticleSystem>().enableEmission);
    }
}
