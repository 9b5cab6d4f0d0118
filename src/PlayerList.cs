/*
 * Shows an in-room window that lists each Photon player with the money they earned, plus ping,
 * player count and room name. Window flips the visibility; when it opens, the old rows are
 * destroyed and one PrefabPlayerInfo row is built per player. CheckAchievements reports whether no
 * player in the room has earned money.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlayerList : MonoBehaviour
{
	public GameObject PlayerListWindow,
					  PrefabPlayerInfo;
	GameObject player_info;
	bool list_show;

	void Start ()
	{
	}
	
	// список игроков
	public void Window()
	{
		list_show = !list_show;
		PlayerListWindow.SetActive(list_show);
		if(list_show)
		{
			GameObject.Find("StatsPing").GetComponent<Text>().text = string.Empty+Lang.mess ["ping"]+": "+PhotonNetwork.GetPing ();
			// The divisor is a fixed 6, not read from the room.
			GameObject.Find("StatsCountPlayer").GetComponent<Text>().text = string.Empty+Lang.mess ["count_players"]+": "+PhotonNetwork.playerList.Length+"/6";
			GameObject.Find("ServerName").GetComponent<Text>().text = string.Empty+Lang.mess ["server"]+" \""+PhotonNetwork.room.name+"\"";
			
			// обновляем список игроков
			GameObject content = GameObject.Find("ContentPlayerList");
			if(content.transform.childCount > 0)
			{
				// Destroy takes effect at the end of the frame, so childCount does not shrink
				// during this loop and every old row is removed.
				for(int i = 0; i < content.transform.childCount; i++)
				Destroy(content.transform.GetChild(i).gameObject);
			}
			for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
			{
				player_info = Instantiate(PrefabPlayerInfo);
				player_info.GetComponent<RectTransform>().SetParent(GameObject.Find("ContentPlayerList").transform);
				// Reparenting can change the row's scale, so it is reset to 1.
				player_info.GetComponent<FieldPlayerInfo>().transform.localScale = new Vector3(1, 1, 1);
				player_info.GetComponent<FieldPlayerInfo>().name = "PlayerInfo-"+PhotonNetwork.playerList[i].ID;
				player_info.GetComponent<FieldPlayerInfo>().ID = PhotonNetwork.playerList[i].ID;
				player_info.GetComponent<FieldPlayerInfo>().NickName.text = string.Empty+PhotonNetwork.playerList[i].name;
				// A player with no money property shows 0. A present value must be an int for the
				// cast.
				if(PhotonNetwork.playerList[i].customProperties["money"] != null)player_info.GetComponent<FieldPlayerInfo>().Money.text = string.Empty+Lang.mess ["earned"]+": "+(int)PhotonNetwork.playerList[i].customProperties["money"]+" "+Lang.mess ["coin"].ToString().ToLower()+".";
				else
				player_info.GetComponent<FieldPlayerInfo>().Money.text = string.Empty+Lang.mess ["earned"]+": 0 "+Lang.mess ["coin"].ToString().ToLower()+".";
			}
		}
	}
	
	// проверяем, наживал ли кто деньги?
	public static bool CheckAchievements()
	{
		// Returns true when disconnected or when no player has money above zero. Any single earner
		// makes it false.
		bool check = true;
		if(PhotonNetwork.connected)
		for(int i = 0; i < PhotonNetwork.playerList.Length; i++)
			if(PhotonNetwork.playerList[i].customProperties["money"] != null && (int)PhotonNetwork.playerList[i].customProperties["money"] > 0)
			check = false;
		return check;
	}

	void Update ()
	{
	}
}
