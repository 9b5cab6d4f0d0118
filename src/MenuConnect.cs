/*
 * Drives multiplayer room creation and joining over Photon from the menu. The three button
 * handlers (create, join by name, join random) each reset the popup, set the Photon nickname, and
 * pass an action string to LoadScene. LoadScene stores the room settings in PlayerPrefs, reads
 * them back, makes the Photon create or join call, and sets start_game. OnGUI then polls the
 * detailed connection state, shows a translated status in PanelPopUp, and loads the level once the
 * state reaches Joining. Separately, ReconnectPhoton sets the static start_connect flag, so Update
 * feeds each frame's state to ConnectInfo until LoadScene or ClosePanelPopUp clears it.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using System;

// Создание комнат / Подключение к комнатам

public class MenuConnect : MonoBehaviour
{

	/// <summary>
	/// PanelPopUp must have a child named InfoText with a Text component. It is always activated
	/// before that child is looked up, because GameObject.Find skips inactive objects.
	/// </summary>
	public GameObject PanelPopUp,
					  ConnectLoadScreen;
	/// <summary>
	/// visible means the room is listed in the lobby. server_is_full pauses Update's polling.
	/// start_game keeps OnGUI's status loop running.
	/// </summary>
	bool visible = true,
		 connectFailed, 
		 show_preloader,
		 server_is_full,
		 start_game;
	/// <summary>
	/// Static, so the flag outlives this instance and scene loads. ReconnectPhoton sets it; Awake,
	/// LoadScene and ClosePanelPopUp clear it.
	/// </summary>
	public static bool start_connect = false;
	/// <summary>
	/// LoadScene parses this value as a byte, so it must stay within 0–255.
	/// </summary>
	int maxPlayersRoom = 6;
	string roomName = "#Room#", 
		   message = string.Empty,
		   network_state = string.Empty;
	
	/// <summary>
	/// OnGUI can run several times per frame, so the state is re-read and the popup rewritten on
	/// every GUI event while start_game holds.
	/// </summary>
	void OnGUI()
	{ 
		if(start_game)
		{
			message = PhotonNetwork.connectionStateDetailed.ToString();
			network_state = message;
			
			// Any state not listed here is shown as its raw enum name.
			switch(message) 
			{
				case "ConnectingToNameServer":
					message = string.Empty+Lang.mess ["ConnectingToNameServer"]+"...";
					break;
				 case "PeerCreated":
					message = string.Empty+Lang.mess ["PeerCreated"];
					break;
				case "Authenticating":
					// Authenticating is the only state that shows ConnectLoadScreen; nothing in
					// this class hides it again.
					ConnectLoadScreen.SetActive(true);
					message = string.Empty+Lang.mess ["Authenticating"]+"...";
					break;
				case "Authenticated":
					message = string.Empty+Lang.mess ["Authenticating"]+"...";
					break;
				case "ConnectingToMasterserver":
					message = string.Empty+Lang.mess ["ConnectingToMasterserver"]+"...";
					break;
				case "ConnectedToMaster":
					message = string.Empty+Lang.mess ["ConnectedToMaster"]+"!";
					break;
				case "ConnectingToGameserver":
					message = string.Empty+Lang.mess ["ConnectingToGameserver"]+"...";
					break;
				case "Joining":
					message = string.Empty+Lang.mess ["Joining"]+"...";
					break;
				case "Joined":
					message = string.Empty+Lang.mess ["Joined"];
					break;
				case "JoinedLobby":
					message = string.Empty+Lang.mess ["Joining"]+"...";
					break;
			}
			
			// SetActive must come before Find on this line, or the inactive panel's child would
			// not be found.
			PanelPopUp.SetActive(true); GameObject.Find("PanelPopUp/InfoText").GetComponent<Text>().text = string.Empty+message;
			
			// The level load is keyed to the raw state, not the translated message; Joining is the
			// only state here that hides the popup and starts the scene load, once.
			if(network_state == "Joining")
			{
				PanelPopUp.SetActive(false);
				PhotonNetwork.LoadLevel (PlayerPrefs.GetString("loadlevel"));
				start_game = false;
			}
		}
	}
	
	void Awake () 
	{
		// Включаем синхронизацию сцен между клиентом и сервером
		PhotonNetwork.automaticallySyncScene = true; 
		// Because the field is static, it is reset here so a flag from an earlier scene cannot
		// restart polling.
		start_connect = false;
	}
	
	public void CreateServer ()
	{
		ClosePanelPopUp ();
		ChangeNickPhoton ();
		
		// An empty input falls through to a generated name. For example, Random.Range(0, 9999)
		// returning 417 gives "Room#417".
		if(GameObject.Find("InputField/Text"))roomName = GameObject.Find("InputField/Text").GetComponent<Text>().text;
		if(roomName.Length <= 0)roomName = "Room#"+UnityEngine.Random.Range(0, 9999);
		
		// A checked toggle hides the room, so visible is its negation. With no toggle in the
		// scene, the room is listed.
		if(GameObject.Find("Toggle"))visible = !GameObject.Find("Toggle").GetComponent<Toggle>().isOn;
		else visible = true;
		
		if(visible == false)maxPlayersRoom = 6;

		bool match_name = true;
		// The duplicate check covers only the rooms in the client's current room list. A match
		// shows the warning and blocks creation.
		foreach (RoomInfo room in PhotonNetwork.GetRoomList())
		{
			if(room.name == roomName)
			{
				match_name = false;
				AndroidMessage.Create(string.Empty+Lang.mess ["attention"], string.Empty+Lang.mess ["server_name_found"]);
			}
		}
		
		if(match_name)LoadScene("create");
	}

	public void JoinServer ()
	{
		ClosePanelPopUp ();
		ChangeNickPhoton ();
		
		// Unlike CreateServer, this assumes the input field exists.
		roomName = GameObject.Find("InputField/Text").GetComponent<Text>().text;
		
		bool match = false;
		foreach (RoomInfo room in PhotonNetwork.GetRoomList())
		if(room.name == roomName){
			match = true;
			LoadScene("connect");
		}
		
		if(!match)
		AndroidMessage.Create(string.Empty+Lang.mess ["attention"], string.Empty+Lang.mess ["server_name_not_found"]);
	}
	
	public void JoinRandomServer ()
	{
		ClosePanelPopUp ();
		ChangeNickPhoton ();
		
		LoadScene("random");
	}
	
	public void LoadScene(string action)
	{
		// The gate requires both keys to hold numbers that float.Parse accepts in the current
		// culture; otherwise it throws. For example, "1.2" against "1.1" passes.
		if(float.Parse(PlayerPrefs.GetString("versionName")) >= float.Parse(PlayerPrefs.GetString("mp_ver")))
		{
			start_connect = false;
			
			// The room settings go through PlayerPrefs and are read back below. "multiplayer" and
			// "loadlevel" stay set afterwards, since Start deletes only the other three keys.
			PlayerPrefs.SetString("visible", string.Empty+visible);
			PlayerPrefs.SetString("roomName", string.Empty+roomName);
			PlayerPrefs.SetString("maxPlayersRoom", string.Empty+maxPlayersRoom);
			PlayerPrefs.SetString("multiplayer", action);
			// For example, map_id 3 gives "map_3". OnGUI loads this scene on Joining.
			PlayerPrefs.SetString("loadlevel", "map_"+MainMenu.map_id);
			
			visible = bool.Parse(PlayerPrefs.GetString("visible"));
			maxPlayersRoom = System.Int32.Parse(PlayerPrefs.GetString("maxPlayersRoom"));
			switch(PlayerPrefs.GetString("multiplayer"))
			{
				// создание комнаты
				case "create":
				if(Settings.log)Debug.Log("Идёт создание сервера");
				// The toggle hides the room from the list; it stays open to a join by name.
				RoomOptions ro = new RoomOptions() { isOpen = true, isVisible = visible, maxPlayers = System.Byte.Parse(string.Empty+maxPlayersRoom) };
				PhotonNetwork.CreateRoom(PlayerPrefs.GetString("roomName"), ro, null);
				break;
				// подключение в комнату
				case "connect":
				if(Settings.log)Debug.Log("Идёт подключение к серверу");
				PhotonNetwork.JoinRoom (PlayerPrefs.GetString("roomName"));
				break;
				// рандомное подключение в комнату
				case "random":
				if(Settings.log)Debug.Log("Идёт подключение к случайному серверу");
				PhotonNetwork.JoinRandomRoom ();
				break;
			}
			
			// start_game is set only after the Photon call is issued; from here on, OnGUI watches
			// the state.
			start_game = true;
		}
		else
		{
			AndroidMessage.Create(string.Empty+Lang.mess ["attention"], string.Empty+Lang.mess ["not_access_mp"]);
			if(Settings.log)Debug.Log("У вас старая версия игры, доступ в мультиплеер запрещен (Обновите игру на Google Play)");
			// On the version-gate failure, the menu returns to its main page.
			GameObject.Find("MAIN").GetComponent<MainMenu>().page ("main");
		}
	}
	
	// если нет ни одной комнаты для присоединения
	public virtual void OnPhotonRandomJoinFailed()
	{
		// Photon calls this when JoinRandomRoom finds no room. It creates a listed room with a
		// generated name, and start_game stays true, so OnGUI still loads the level on Joining.
		if(Settings.log)Debug.Log("Не удалось найти случайный сервер, создаем сервер сами.");
		RoomOptions ro = new RoomOptions() { isOpen = true, isVisible = true, maxPlayers = (byte)maxPlayersRoom };
		PhotonNetwork.CreateRoom(GenerateName(), ro, null);
	}
	
	// генерируем имя
	string GenerateName ()
	{
		// Random.Range(0, 9) with ints excludes 9, so each digit is 0–8. The result has the form
		// "407-215".
		string templete = string.Empty;
		templete = string.Empty+templete+string.Empty+UnityEngine.Random.Range(0,9)+string.Empty+UnityEngine.Random.Range(0,9)+string.Empty+UnityEngine.Random.Range(0,9); 
		templete = string.Empty+templete+"-"+UnityEngine.Random.Range(0,9)+string.Empty+UnityEngine.Random.Range(0,9)+string.Empty+UnityEngine.Random.Range(0,9); 
		return templete;
	}
	
	// не удалось подключиться
	public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		// This only logs; the popup and flags are left as they are.
		if(Settings.log)Debug.LogError("Cause: " + cause);
	}


	// превышено максимальное кол-во игроков
	public virtual void OnPhotonMaxCccuReached()
	{
		if(Settings.log)Debug.Log("Сервер переполнен");
		// Setting server_is_full stops Update from overwriting the full-server text. It stays set
		// until ClosePanelPopUp.
		server_is_full = true;
		PanelPopUp.SetActive(true); GameObject.Find("PanelPopUp/InfoText").GetComponent<Text>().text = string.Empty+Lang.mess ["full_server"];	
	}
	
	public void Start ()
	{
		// Clears the room settings left by a previous session.
		PlayerPrefs.DeleteKey("visible");
		PlayerPrefs.DeleteKey("roomName");
		PlayerPrefs.DeleteKey("maxPlayersRoom");
	}
	
	public void ClosePanelPopUp ()
	{
		// Each button handler calls this first, so no flag from an earlier attempt carries over.
		PanelPopUp.SetActive(false);
		show_preloader = false;
		start_connect = false;
		start_game = false;
		server_is_full = false;
	}
	
	public void ConnectInfo (string message)
	{
		// Once the client reaches the master server or lobby, the preloader is hidden and the
		// player statistics are shown instead.
		if(message == "ConnectedToMaster" || message == "JoinedLobby")
		{
			PanelPopUp.SetActive(false);
			show_preloader = false; // выключаем отображение информации
		}
		else
		{
			show_preloader = true; // включаем отображение информации
		}
		
		switch(message)  
		{
			case "ConnectingToNameServer":
				message = string.Empty+Lang.mess ["ConnectingToNameServer"]+"...";
				break;
			 case "PeerCreated":
				message = string.Empty+Lang.mess ["PeerCreated"];
				break;
			case "Authenticating":
				message = string.Empty+Lang.mess ["Authenticating"]+"...";
				break;
			case "ConnectingToMasterserver":
				message = string.Empty+Lang.mess ["ConnectingToMasterserver"]+"...";
				break;
			case "ConnectedToMaster":
				message = string.Empty+Lang.mess ["ConnectedToMaster"]+"!";
				break;
			// Every other state, such as Joining, shows the Authenticating text.
			default:
				message = string.Empty+Lang.mess ["Authenticating"]+"...";
				break;
		}
		
		if(show_preloader){ 
		PanelPopUp.SetActive(true); GameObject.Find("PanelPopUp/InfoText").GetComponent<Text>().text = string.Empty+message;
		}
		
		if(!show_preloader)
		{
			if(GameObject.Find("connect_info"))
			{
				// Shows players in rooms and the room count, then a fixed version line.
				message = string.Empty+Lang.mess ["count_on_map_players"]+": "+PhotonNetwork.countOfPlayersInRooms;
				message = message+"\n"+Lang.mess ["count_on_map_servers"]+": "+PhotonNetwork.countOfRooms;
				message = message+"\n\n\n"+"Multiplayer v1.1";
				
				GameObject.Find("connect_info").GetComponent<Text>().text = string.Empty+message;
			}
		}
		else
		{
			if(GameObject.Find("connect_info"))
			{
				GameObject.Find("connect_info").GetComponent<Text>().text = string.Empty+Lang.mess ["ConnectingToNameServer"]+"...";
			}
		}
	}
	
	public void ChangeNickPhoton ()
	{
		// A saved change_name wins. Otherwise the name comes from the JSON settings, with its
		// quote characters stripped.
		if(PlayerPrefs.HasKey("change_name")) PhotonNetwork.playerName = PlayerPrefs.GetString("change_name");
		else
		PhotonNetwork.playerName = MainMenu.jsonSettings["settings"]["save"]["name"].ToString().Replace("\"","");
	}
	
	public void ReconnectPhoton ()
	{
		// The map id and the key are joined into the string that ConnectUsingSettings uses as the
		// Photon game version. Only clients that build the same string share rooms.
		PlayerPrefs.SetString("connect_info", "map_"+MainMenu.map_id+"_"+GameObject.Find("MAIN").GetComponent<MainMenu>().SecretKeyMp);
		// Disconnecting first makes ConnectUsingSettings start a fresh connection.
		PhotonNetwork.Disconnect();
		PhotonNetwork.ConnectUsingSettings(PlayerPrefs.GetString("connect_info"));
		start_connect = true;
	}
	
	void Update ()
	{
		if(start_connect && server_is_full == false)
		{
			// The first call is always overwritten by the second in the same frame, so the popup
			// ends up showing the current state.
			ConnectInfo ("ConnectingToNameServer");
			PhotonNetwork.automaticallySyncScene = true; // передаем данные о карте всем игрокам
			ConnectInfo (string.Empty+PhotonNetwork.connectionStateDetailed.ToString());
		}
	}
}
